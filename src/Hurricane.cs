/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Hurricane : Melee {

	public override void Init() {
		unitID = UnitID.Hurricane;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
