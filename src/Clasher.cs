/*
 * Sets only the unit ID, then hands over to melee base initialisation.
 */
using UnityEngine;

public class Clasher : Melee {

	public override void Init(){
		unitID = UnitID.CLASHER;
		base.Init();
	}
}
