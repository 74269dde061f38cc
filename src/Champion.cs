/*
 * Sets the unit ID and scale 1.3 before melee base initialisation runs.
 */
using UnityEngine;

public class Champion: Melee {

	public override void Init() {
		unitID = UnitID.Champion;
		SetScale (1.3f);
		base.Init();
	}
}
