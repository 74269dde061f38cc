/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Warrior : Melee {

	public override void Init() {
		unitID = UnitID.Warrior;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
