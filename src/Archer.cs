/*
 * Sets the archer unit ID and scale 1.3, then runs ranged base initialisation.
 */
using UnityEngine;

public class Archer : Range {

	public override void Init() {
		unitID = UnitID.ARCHER;
		SetScale (1.3f);
		base.Init();
	}
}
