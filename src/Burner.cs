/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Burner : Melee {

	public override void Init(){
		unitID = UnitID.Burner;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
