/*
 * Sets the unit ID, runs base initialisation, then applies scale 1.3 afterwards.
 */
using UnityEngine;

public class Captain : Melee {

	public override void Init() {
		unitID = UnitID.Captain;
		base.Init();
		SetScale (1.3f);
	}
}
