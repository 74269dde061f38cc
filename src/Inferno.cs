/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Inferno : Melee {

	public override void Init() {
		unitID = UnitID.Inferno;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
