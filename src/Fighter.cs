/*
 * Tags this melee unit with its ID and DrakeMeleeDealer type, then initialises it.
 */
using UnityEngine;

public class Fighter : Melee {

	public override void Init(){
		unitID = UnitID.Fighter;
		unitType	= UnitType.DrakeMeleeDealer;
		base.Init();
	}
}
