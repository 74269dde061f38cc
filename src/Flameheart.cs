/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Flameheart : Melee {

	public override void Init(){
		unitID = UnitID.Flameheart;
		unitType = UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
