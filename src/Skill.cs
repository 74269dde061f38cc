/*
 * Holds one skill's settings (cooldown, duration, range, placement and buff kind) as filled in by
 * SkillManager.GetSkill, and packs them into a BulletInfo for the effect system. UseSkill sends
 * activation to DataManager for both sides in PvP and only for ally units otherwise; an enemy's
 * use outside PvP just resets this skill's readiness and cooldown sum.
 */
using UnityEngine;


public class Skill {

    public SkillType skillType;
    public string aniName;
    public bool hasFinishAni;
    public string finishAniName;
    public bool canRotate;
    public BulletType bulletType;

    // 스킬 쿨타임
    public float coolTime = 25;
    /// <summary>
    /// Set back to 0, together with readyToUse, when an enemy uses the skill outside PvP.
    /// </summary>
    public float sumCoolTime;
    public float startDelayTime;
    public int value;
    public bool hasAttackS;
    public bool hasAttackSE = true;

    public bool readyToUse;

    // 스킬 지속 시간
    public float finishTime;
    public float affectRange;
    public float initAngle = -90;
    public float initAngleY = 0;
    public int targetDamage;
    public int inRangeTargetDamage;
    public bool realTimeRotate;
    public bool destroyWhenTargetDead;

    public bool needMoveToUseSkill;
    public float stayDelayForUseSkill;
    public string readyTime;
    /// <summary>
    /// Defaults to the SE1 state name; GetSkill switches some skills to SE or SE2.
    /// </summary>
    public string attackMotion = StateType.SE1.ToString();

    public Vector3 initPos = Vector3.zero;
    public Vector3 initRotate = Vector3.zero;
    public Vector3 initScale = Vector3.zero;

    public SkillValueType valueType;
    public FactorValueType factorValueType = FactorValueType.Attack;
    public Skill finishEffect;

    public Skill()
    {

    }

    /// <summary>
    /// The skill sent to DataManager is the `skill` argument, not necessarily this instance, and
    /// isAlly is used only in PvP mode.
    /// </summary>
    public void UseSkill(Unit unit, Skill skill, bool isAlly = true)
    {
        if (SingletonMono<GameManager>.Instance.isPvPMode)
        {
            Singleton<DataManager>.Instance.UseSkill(unit, skill, isAlly);
        }
        else
        {
            if (unit.unitTeam == UnitTeam.Ally)
                Singleton<DataManager>.Instance.UseSkill(unit, skill, true);
            else
            {
                // Outside PvP, enemy use resets this instance's readiness and cooldown sum without
                // calling DataManager.
                readyToUse = false;
                sumCoolTime = 0;
            }
        }
    }

    public BulletInfo GetBulletInfo()
    {
        // targetDamage goes into `value` and inRangeTargetDamage into inRangeTargetValue.
        // coolTime, `value`, the move-to-use fields and attackMotion are left out, and the prefab
        // type is always Effect.
        return new BulletInfo() { gpt = GamePrefabType.Effect, ani = aniName, canRotate = canRotate, initAngle = initAngle, bt = bulletType,
        finishTime = finishTime, skillType = skillType, affectRange = affectRange, initPos = initPos, initRotate = initRotate, value = targetDamage, 
        inRangeTargetValue = inRangeTargetDamage, realTimeRotate = realTimeRotate, destroyWhenTargetDead = destroyWhenTargetDead, startDelayTime = startDelayTime,
        initAngleY = initAngleY, initScale = initScale, valueType = valueType, factorValueType = factorValueType };
    }
}
