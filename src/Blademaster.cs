/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Blademaster : Melee {

	public override void Init(){
		unitID = UnitID.Blademaster;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
