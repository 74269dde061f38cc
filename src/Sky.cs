/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Sky : Melee {

	public override void Init(){
		unitID = UnitID.Sky;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
