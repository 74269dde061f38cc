/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Armageddon : Melee {
	public override void Init() {
		unitID = UnitID.Armageddon;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
