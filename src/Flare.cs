/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Flare : Melee {

	public override void Init(){
		unitID = UnitID.Flare;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
