/*
 * Sets only the unit ID, then hands over to melee base initialisation.
 */
using UnityEngine;

public class Enforcer : Melee {

	public override void Init(){
		unitID = UnitID.Enforcer;
		base.Init();
	}
}
