using UnityEngine;

/// <summary>
/// A unit that fights touching its target.
/// </summary>
public class Melee : Unit {

	public override void Init() {
		attackRange = 0.8f;
		base.Init();
	}

	protected override void Attack() {
		target.OnBeHit(this, GetAttack(true), false);
	}
}
