/*
 * Sets the unit ID and a 0.85 x/y local scale before base initialisation.
 */
using UnityEngine;

public class Thunderer : Melee {

	public override void Init() {
		unitID = UnitID.Thunderer;
		transform.localScale = new Vector3(0.85f, 0.85f, 1);
		base.Init();
	}
}
