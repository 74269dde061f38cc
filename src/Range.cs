using UnityEngine;

/// <summary>
/// A unit that fights from a distance, shooting an arrow at its target.
/// </summary>
public class Range : Unit {

	public override void Init() {
		attackRange = 4f;
		base.Init();
	}

	/// <summary>
	/// The arrow's value 1 is a factor: BulletManager makes it the unit's attack.
	/// </summary>
	protected override void Attack() {
		BulletInfo bi = new BulletInfo();
		bi.bt = BulletType.FlyToGoal;
		bi.ani = "Arrow";
		bi.attacker = this;
		bi.target = target;
		bi.initPos = GetCurPos();
		bi.speed = 6f;
		bi.value = 1f;
		SingletonMono<BulletManager>.Instance.CreateBullet(bi);
	}
}
