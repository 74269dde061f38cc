/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Glider : Melee {

	public override void Init(){
		unitID = UnitID.GLIDER;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
