/*
 * Drives a projectile or area effect. BulletInfo carries the launch settings, and SetBullet
 * applies them to the transform and fires. Each frame, Update either counts down to a timed hit
 * when finishTime is above zero, or moves the object toward a target or along a direction. Hits go
 * through SetDamage, which calls OnBeHit on the target and, when affectRange is positive, on the
 * target's nearby teammates. With a finishAni set, the first SetDamage call only deals damage and
 * the next only destroys; the animation-complete callback supplies that second call.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletInfo {
	public GamePrefabType gpt = GamePrefabType.Bullet;		// Bullet | Area

	public BulletType bt;
	public Unit attacker, target;
	public string ani = string.Empty;

	public Vector2 initPos = Vector2.zero;
	public Vector3 initRotate = Vector3.zero;		// init rotate is euler angles, and rotate only x, y angle.
	public bool canRotate = false;

	public Vector2 goalPos = Vector2.zero;

	public string finishAni = string.Empty;

	public SkillType skillType;
	/// <summary>
	/// A value above zero sends the bullet down the timed branch of Update and makes SetDamage
	/// return at once.
	/// </summary>
	public float finishTime = 0f;
	public float speed = 1.0f;
	public float initAngle = 90f;
	public float affectRange = 0f;
	public Transform parentTransform = null;
	public float maxFlyDistance = 20f;
	public Vector2 flyDirection = Vector2.zero;
	public FactorValueType factorValueType = FactorValueType.Attack;
	public float value;
	public SkillValueType valueType;
	/// <summary>
	/// Multiplier for damage to the target's nearby teammates, rounded up; value 10 with 0.35 gives
	/// 4.
	/// </summary>
	public float inRangeTargetValue;
	public bool realTimeRotate = false;
	public bool destroyWhenTargetDead = false;
	public Vector3 initScale = Vector3.zero;
	public float startDelayTime = 0f;
	public float sumTimeForStartDelay = 0f;
	public float initAngleY = 0f;
	public Skill finishEffect = null;
}

public class Bullet : MonoBehaviour {
	BulletInfo bi;
	/// <summary>
	/// Set by the first SetDamage call; after that, Update stops moving the bullet and the next
	/// SetDamage destroys it.
	/// </summary>
	bool playedBulletAni = false;

	tk2dSpriteAnimator animator;
	tk2dSprite sprite;
	bool fired = false;
	Vector2 firedPos = Vector2.zero;

	float sumTimeForPlay = 0f;
	/// <summary>
	/// finishTime plus half a second; the bullet lingers this long after its timed hit before
	/// Update destroys it.
	/// </summary>
	float autoDestroyTime = 0f;
	bool hitted = false;

	public Unit GetAttacker() {
		return bi.attacker;
	}

	/// <summary>
	/// bi is null until this runs, and Update reads it every frame, so call this once right after
	/// creation.
	/// </summary>
	public void SetBullet(BulletInfo bi) {
		this.bi = bi;

		if(bi.gpt == GamePrefabType.Bullet) {
			sprite = this.gameObject.GetComponent<tk2dSprite>();

			animator = this.gameObject.GetComponent<tk2dSpriteAnimator>();
			// Only the Bullet prefab type gets an animator and these callbacks; Area objects skip
			// Play in Fire.
			animator.AnimationEventTriggered = AnimationEventDelegate;
			animator.AnimationCompleted = AnimationCompleteDelegate;

			// default scale 0.8.
			if(bi.initScale == Vector3.zero)
				transform.localScale = new Vector3(0.8f, 0.8f, 1);
		}

		// set scale
		if(bi.initScale != Vector3.zero)
			transform.localScale = bi.initScale;
		
		// set pos
		if(bi.parentTransform != null) {
			// parentTransform only picks local versus world placement here, so initPos is read
			// relative to whatever parent the object already has.
			transform.localPosition = bi.initPos;
		}
		else {
			transform.position = bi.initPos;
		}

		if(bi.finishTime > 0f) {
			autoDestroyTime = bi.finishTime + 0.5f;
		}

		// A non-zero initRotate also resets scale to 1,1,1, overriding both initScale and the 0.8
		// default set above.
		if(bi.initRotate != Vector3.zero) {
			transform.localScale = new Vector3(1, 1, 1);
			transform.rotation = Quaternion.identity;
			transform.Rotate(bi.initRotate);
		}

		if(bi.canRotate) {
			Rotate();
		}

		Fire();
	}

	void Fire() {
		if(bi.gpt == GamePrefabType.Bullet)
			animator.Play(bi.ani);

		// Recorded so FlyToDirection bullets can measure travelled distance against
		// maxFlyDistance.
		firedPos = transform.position;

		fired = true;

		if(bi.skillType == SkillType.FireRain) {
		}
	}

	/// <summary>
	/// Converts the target into local space and takes its Atan2 angle in degrees. A target on local
	/// +x gives 0, so with the default initAngle of 90 the z rotation is -90. A positive initAngleY
	/// instead tilts by -angle about x and turns by initAngleY about y.
	/// </summary>
	void Rotate() {
		Vector3 vectorToTarget = transform.InverseTransformPoint(bi.target.GetCurPos());
		float angle = Mathf.Atan2(vectorToTarget.y,
									vectorToTarget.x) * Mathf.Rad2Deg;

		if(bi.initAngleY > 0) {
			transform.Rotate(-angle, bi.initAngleY, 0);
		}
		else {
			transform.Rotate(new Vector3(0, 0, angle - bi.initAngle));
		}
	}

	void OnCollisionEnter(Collision other) {
		Debug.Log("collision:" + other.transform.gameObject.name);
	}

	void OnTriggerEnter(Collider other) {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(fired) {
			if(bi.realTimeRotate) {
			}

			// Timed branch: the hit lands once, on the first frame where accumulated time passes
			// finishTime, and then the object waits out autoDestroyTime. With finishTime 1.0 the
			// hit comes just after 1 s and removal just after 1.5 s.
			if(bi.finishTime > 0f) {
				// With destroyWhenTargetDead, a dead attacker or dead target removes the bullet,
				// even before its timed hit.
				if(bi.destroyWhenTargetDead) {
					// check attacker
					if(bi.attacker.IsDie()) {
						DestroyObject(this.gameObject);
					}

					// check target
					if(bi.target.IsDie()) {
						DestroyObject(this.gameObject);
					}
				}

				if(sumTimeForPlay < autoDestroyTime) {
					sumTimeForPlay += GameManager.GetDeltaTime();

					if(sumTimeForPlay > bi.finishTime && !hitted) {
						// HelixHealing calls OnBeHit on the target alone, with false as the last
						// argument. Other skills pass true and also hit same-team units within
						// affectRange of the target.
						if(bi.skillType == SkillType.HelixHealing) {
							bi.target.OnBeHit(bi.attacker, Mathf.CeilToInt(bi.value), false);
						}
						else {
							if(bi.target != null) {
								bi.target.OnBeHit(bi.attacker, Mathf.CeilToInt(bi.value), true);

								List<Unit> team = SingletonMono<UnitManager>.Instance.GetInRangeSameTeamUnit(bi.target, bi.affectRange);
								for(int i=0;i<team.Count;i++) {
									team[i].OnBeHit(bi.attacker, Mathf.CeilToInt(bi.value * bi.inRangeTargetValue), true);
								}
							}
						}

						// Keeps the hit from repeating during the remaining half second.
						hitted = true;
					}
				}
				else {
					DestroyObject(this.gameObject);
				}
			}
		}

		if(bi.bt == BulletType.FlyToGoal || bi.bt == BulletType.FlyToDirection) {
			if(fired && !playedBulletAni) {
				// fly, and check collision
				if(bi.bt == BulletType.FlyToDirection) {
					// Moves speed units per second along flyDirection; with a unit-length
					// direction, speed 5 and maxFlyDistance 20 give about 4 seconds of flight
					// before an unhit bullet is destroyed.
					SetCurPos(GetCurPos() + bi.flyDirection * GameManager.GetDeltaTime() * bi.speed);

					float dist = Vector2.Distance(firedPos, GetCurPos());
					if(dist < bi.maxFlyDistance) {
						// Queries UnitManager with a 0.1 distance around this bullet; a returned
						// unit becomes the target and is hit at once.
						Unit target = SingletonMono<UnitManager>.Instance.GetInDistanceEnemy(bi.attacker, this, 0.1f);
						if(target != null) {
							bi.target = target;

							// damaged, and check animation
							if(bi.finishAni == string.Empty) {
								SetDamage();
							}
							else {
								animator.Play(bi.finishAni);

								SetDamage();
							}
						}
					}
					else {
						DestroyObject(this.gameObject);
					}
				}
				else {
					// FlyToGoal: homes on the target each frame while the target is alive and not
					// yet reached.
					if(bi.target == null) {
						DestroyObject(this.gameObject);
					}
					else if(bi.target.GetCurPos() != GetCurPos() && bi.target.IsAlive()) {
						Vector2 dir = (bi.target.GetCurPos() - GetCurPos()).normalized;
						Vector2 newPos = GetCurPos() + dir * GameManager.GetDeltaTime() * bi.speed;
						Vector2 dir2 = (bi.target.GetCurPos() - newPos).normalized;

						// A non-positive dot means this step would pass the target, so the bullet
						// snaps onto it. For example, at 0.05 away with a 0.1 step, dir2 points
						// back and dot is -1; on the next frame the positions match and the hit
						// branch runs.
						float dot = Vector2.Dot(dir, dir2);
						if(dot <= 0) {
							SetCurPos(bi.target.GetCurPos());
						}
						else {
							SetCurPos(newPos);
						}
					}
					else {	// attack or finish
						// damaged, and check animation
						if(bi.finishAni == string.Empty) {
							SetDamage();
						}
						else {
							animator.Play(bi.finishAni);

							SetDamage();
						}
					}
				}
			}
		}
	}

	public Vector2 GetCurPos() {
		return transform.position;
	}

	void SetCurPos(Vector2 worldPos) {
		transform.position = worldPos;
	}

	void AnimationEventDelegate(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int frameNum) {
		tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNum);

		// 이벤트 목록에는 attack만 존재 합니다.
		if(frame.eventInfo == "attack") {
		}
	}

	/// <summary>
	/// Direct bullets hit when the fired animation ends. Other types call SetDamage here only when
	/// a finishAni exists, which makes it the second, destroying call.
	/// </summary>
	void AnimationCompleteDelegate(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip) {
		if(bi.bt == BulletType.Direct) {
			SetDamage();
		}
		else {	// FlyToGoal
			if(bi.finishAni != string.Empty)
				SetDamage();
		}
	}

	/// <summary>
	/// Returns at once for timed bullets. With no finishAni, one call both damages and destroys;
	/// otherwise playedBulletAni splits the work, so the first call damages and the second
	/// destroys.
	/// </summary>
	void SetDamage() {
		if(bi.finishTime > 0f)
			return;

		bool needDestroy = false;
		bool needDamage = false;

		if(bi.finishAni == string.Empty) {
			needDestroy = true;
			needDamage = true;
		}
		else if(playedBulletAni)
			needDestroy = true;
		else
			needDamage = true;

		if(needDamage) {
			if(bi.target != null) {
				bi.target.OnBeHit(bi.attacker, Mathf.CeilToInt(bi.value), false);

				if(bi.affectRange > 0) {
					// normal range
					List<Unit> team = SingletonMono<UnitManager>.Instance.GetInRangeSameTeamUnit(bi.target, bi.affectRange);

					for(int i=0;i<team.Count;i++) {
						team[i].OnBeHit(bi.attacker, Mathf.CeilToInt(bi.value * bi.inRangeTargetValue), true);
					}
				}

				// Spawns the follow-up effect through BulletManager, attached to the hit target
				// through parentTransform.
				if(bi.finishEffect != null) {
					BulletInfo newBullet = bi.finishEffect.GetBulletInfo();
					newBullet.parentTransform = bi.target.transform;
					SingletonMono<BulletManager>.Instance.CreateBullet(newBullet);
				}
			}
		}

		if(needDestroy) {
			// Hides the object immediately, because DestroyObject only removes it at the end of
			// the frame.
			base.gameObject.SetActive(false);
			DestroyObject(this.gameObject);
		}

		playedBulletAni = true;
	}

	/// <summary>
	/// Editor aid that draws the splash radius whenever inRangeTargetValue is non-zero.
	/// </summary>
	void OnDrawGizmos() {
		if(bi.inRangeTargetValue != 0) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(GetCurPos(), bi.affectRange);
		}
	}
}
