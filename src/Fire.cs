/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Fire : Melee {

	public override void Init() {
		unitID = UnitID.Fire;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
