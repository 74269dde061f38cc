/*
 * Sets only the unit ID, then hands over to melee base initialisation.
 */
using UnityEngine;

public class Avenger: Melee {

	public override void Init() {
		unitID = UnitID.Avenger;
		base.Init();
	}
}
