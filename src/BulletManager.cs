/*
 * Turns a BulletInfo into a live Bullet object and holds back bullets that have a start delay.
 * CreateBullet first resolves the value: damage and heal values are scaled by the attacker's
 * stats, and buffs and debuffs go to the target at once. It then spawns the bullet right away or
 * queues it. A coroutine started in Start checks the queue every frame using the game's delta time
 * and spawns each entry once its accumulated time reaches its delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletManager : SingletonMono<BulletManager> {
    public GameObject bulletContainer;
    private List<BulletInfo> hasStartDelayBulletList = new List<BulletInfo>();

    #region MonoBehaviour functions
    void Start() {
        StartCoroutine(coStartDelaySkillProcess());
    }

    void Update() {

    }
    #endregion

    public void CreateBullet(BulletInfo bi) {
        // Only positive damage is scaled, and value works as a multiplier: 1.5 with
        // GetAttack(true) of 100 becomes 150. A factor type not listed here leaves the value
        // unchanged.
        if (bi.valueType == SkillValueType.Damage && bi.value > 0) {
            if (bi.factorValueType == FactorValueType.Attack) {
                bi.value = bi.attacker.GetAttack(true) * bi.value;
            } else if (bi.factorValueType == FactorValueType.Defence) {
                bi.value = bi.attacker.GetDefence(true) * bi.value;
            } else if (bi.factorValueType == FactorValueType.HP) {
                bi.value = bi.attacker.maxHp * bi.value;
            }
        } else if (bi.valueType == SkillValueType.Buff) {
			// Buffs and debuffs are applied when the bullet is created, not when it starts, so a
			// delayed bullet still applies its buff immediately.
			bi.target.SetBuff(bi.factorValueType, bi.finishTime, bi.value);
        } else if (bi.valueType == SkillValueType.Debuff) {
           bi.target.SetBuff(bi.factorValueType, bi.finishTime, bi.value);
        } else if (bi.valueType == SkillValueType.Heal) {
            bi.value = bi.attacker.GetAttack(true) * bi.value;
		}

        // A zero or negative delay spawns the bullet in this same call.
        if (bi.startDelayTime > 0) {
            hasStartDelayBulletList.Add(bi);
        } else {
            StartBullet(bi);
        }
    }

    private void StartBullet(BulletInfo bi) {
        GameObject goBullet = Util.CreateGameObject(bi.gpt, bi.skillType.ToString());
		// The bullet goes under the given parent if there is one, else under the shared container.
		if (bi.parentTransform != null) {
	        goBullet.transform.parent = bi.parentTransform;
		} else {
	        goBullet.transform.parent = bulletContainer.transform;
		}
        Bullet bullet = goBullet.AddComponent<Bullet>();
        bullet.SetBullet(bi);
    }

    IEnumerator coStartDelaySkillProcess() {
        while(true) {
            yield return null;

            // The loop runs backwards so that removing the current entry does not skip the one
            // after it.
            for (int i = hasStartDelayBulletList.Count - 1; i >= 0; i--) {
                BulletInfo bi = hasStartDelayBulletList[i];

                // Time adds up frame by frame, and the bullet starts on the first pass where the
                // sum has reached the delay. With a 0.5 delay and 0.2 s frames, the sums are 0.2,
                // 0.4 and 0.6, and the bullet starts on the fourth pass.
                if (bi.sumTimeForStartDelay < bi.startDelayTime) {
                    bi.sumTimeForStartDelay += GameManager.GetDeltaTime();
                } else {
                    hasStartDelayBulletList.Remove(bi);
                    StartBullet(bi);
                }
            }
        }
    }
}
