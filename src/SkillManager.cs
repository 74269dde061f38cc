/*
 * Static catalog of skills. GetSkill builds a new Skill for a SkillType, keeping the class
 * defaults (coolTime 25, initAngle -90, SE1 motion, Attack factor) and overriding only the fields
 * listed for that type. GetSkillList picks skill types from a unit's class and type, and it can
 * keep only as many from the front of the list as the current stage allows. Both methods build new
 * objects on every call, so callers get their own copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : SingletonMono<SkillManager> {

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    #region Data
	/// <summary>
	/// Types without a branch come back with every default, including skillType left at its default
	/// enum value.
	/// </summary>
	public static Skill GetSkill(SkillType skillType)
    {
        Skill skill = new Skill();
        // The longest of the three melee fire variants: it lasts 2 s, is rotated 90 degrees on Y
        // and follows its target while active.
        if (skillType == SkillType.FireBreath)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.canRotate = true;
            skill.coolTime = 15;
            skill.finishTime = 2;
            skill.affectRange = 0.5f;
            skill.realTimeRotate = true;
            skill.destroyWhenTargetDead = true;
            skill.initAngleY = 90;
            skill.needMoveToUseSkill = true;
            skill.stayDelayForUseSkill = 1.5f;
        }
        else if (skillType == SkillType.Fire30)
        {
            // Same as FireBreath but lasts only 0.7 s and is rotated 45 degrees.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.canRotate = true;
            skill.coolTime = 15;
            skill.finishTime = 0.7f;
            skill.affectRange = 0.5f;
            skill.realTimeRotate = true;
            skill.destroyWhenTargetDead = true;
            skill.initAngleY = 45;
            skill.needMoveToUseSkill = true;
            skill.stayDelayForUseSkill = 1.5f;
        }
        else if (skillType == SkillType.Fire31)
        {
            // Same settings as Fire30; only skillType differs.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.canRotate = true;
            skill.coolTime = 15;
            skill.finishTime = 0.7f;
            skill.affectRange = 0.5f;
            skill.realTimeRotate = true;
            skill.destroyWhenTargetDead = true;
            skill.initAngleY = 45;
            skill.needMoveToUseSkill = true;
            skill.stayDelayForUseSkill = 1.5f;
        }
        else if (skillType == SkillType.HolyDefenseBase)
        {
            // A 10-second damage-reduction buff; its 50-second cooldown is the longest in the
            // catalog. X is scaled to 0.66 to narrow the effect.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.initScale = new Vector3(0.66f, 1f, 1f);
            skill.destroyWhenTargetDead = true;
            skill.finishTime = 10;
            skill.coolTime = 50;
            skill.valueType = SkillValueType.Buff;
            skill.factorValueType = FactorValueType.DamageReduce;
        }
        else if (skillType == SkillType.ShieldSphere)
        {
            // finishTime is not set and stays at 0.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.destroyWhenTargetDead = true;
            skill.initScale = new Vector3(1.2f, 1f, 1.3f);
            skill.coolTime = 40;
            skill.valueType = SkillValueType.Buff;
            skill.factorValueType = FactorValueType.Unbeatable;
        }
        else if (skillType == SkillType.GroundImpact)
        {
            // coolTime matches the class default of 25; the change from the default is the SE
            // attack motion.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.initScale = new Vector3(1.2f, 1f, 1.3f);
            skill.coolTime = 25;
            skill.finishTime = 0.2f;
            skill.attackMotion = StateType.SE.ToString();
        }
        else if (skillType == SkillType.BlackHole)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.coolTime = 15;
            skill.finishTime = 2;
        }
        else if (skillType == SkillType.DeathExplosion)
        {
            // Among the skills given an affectRange of 1.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.coolTime = 35;
            skill.finishTime = 0.2f;
            skill.affectRange = 1;
        }
        else if (skillType == SkillType.Blind)
        {
            // A debuff of the Abnormal kind, placed 0.52 up from the origin; finishTime stays 0.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.coolTime = 30;
            skill.initPos = new Vector3(0, 0.52f, 0);
            skill.initScale = new Vector3(1, 1, 1);
            skill.valueType = SkillValueType.Debuff;
            skill.factorValueType = FactorValueType.Abnormal;
        }
        else if (skillType == SkillType.Virtical17)
        {
            // The type name is used as spelled in SkillType.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.initPos = new Vector3(0, -0.33f, 0);
            skill.finishTime = 0.5f;
            skill.affectRange = 1;
            skill.coolTime = 20;
        }
        else if (skillType == SkillType.HeailngRitual)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.initPos = new Vector3(0, -0.73f, 0);
            skill.initRotate = new Vector3(45, -1.92f, 1);
            skill.finishTime = 0.5f;
            skill.coolTime = 20;
            // Heals, with the amount factor set explicitly to Attack, the same as the default.
            skill.valueType = SkillValueType.Heal;
            skill.factorValueType = FactorValueType.Attack;
        }
        else if (skillType == SkillType.FireRain)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 1.5f;
            skill.affectRange = 1;
            skill.coolTime = 30;
            // Starts high above (Y 9.36) and tilted, so the effect comes down onto the area.
            skill.initPos = new Vector3(-0.27f, 9.36f, 0);
            skill.initRotate = new Vector3(62.7f, 2.2f, 15.9f);
        }
        else if (skillType == SkillType.Multishot)
        {
            // Only the cooldown is set; bulletType stays at its default value.
            skill.skillType = skillType;
            skill.coolTime = 30;
        }
        else if (skillType == SkillType.LightningBolt)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.initPos = new Vector3(0, 1.54f, 0);
            skill.finishTime = 0.5f;
            skill.affectRange = 1;
            skill.coolTime = 25;
        }
        else if (skillType == SkillType.HelixHealing)
        {
            // Has the second-shortest cooldown, 8 s; valueType is not set to Heal and keeps its
            // default.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.initPos = new Vector3(0, -1.52f, 0);
            skill.finishTime = 0.5f;
            skill.coolTime = 8;
        }
        else if (skillType == SkillType.BloodEffect1Flash)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            // Lasts only 0.02 s; the 0.8 s stay delay is longer than the effect itself.
            skill.finishTime = 0.02f;
            skill.coolTime = 10;
            skill.needMoveToUseSkill = true;
            skill.stayDelayForUseSkill = 0.8f;
        }
        else if (skillType == SkillType.CFX3_LightBall_A)
        {
            skill.skillType = skillType;
            // FlyToGoal skills travel to the target instead of appearing on it.
            skill.bulletType = BulletType.FlyToGoal;
            skill.finishTime = 0.5f;
            skill.coolTime = 10;
        }
        else if (skillType == SkillType.CFX3_IceBall_A)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.FlyToGoal;
            skill.affectRange = 1;
            skill.finishTime = 0.5f;
            skill.coolTime = 10;
        }
        else if (skillType == SkillType.ArcaneFlash || skillType == SkillType.ArcaneFlash2)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.FlyToGoal;
            skill.finishTime = 0.5f;
            skill.coolTime = 12;
        }
        else if (skillType == SkillType.Trail1)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.FlyToGoal;
            // The shortest cooldown in the catalog, 3 s; no finishTime is set.
            skill.coolTime = 3;
        }
        else if (skillType == SkillType.HitEffect4Flash)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.needMoveToUseSkill = true;
            skill.attackMotion = StateType.SE2.ToString();
            skill.stayDelayForUseSkill = 0.5f;
            skill.coolTime = 7;
            // The only skill that sets `value`, here to -1; otherwise it matches
            // LightningExplosion.
            skill.value = -1;
        }
        else if (skillType == SkillType.LightningExplosion)
        {
            // Same as HitEffect4Flash except that `value` stays 0.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.needMoveToUseSkill = true;
            skill.attackMotion = StateType.SE2.ToString();
            skill.stayDelayForUseSkill = 0.5f;
            skill.coolTime = 7;
        }
        else if (skillType == SkillType.VisionBuff)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 5;
            skill.coolTime = 40;
            skill.valueType = SkillValueType.Buff;
            // A 5-second critical buff with a 40-second cooldown.
            skill.factorValueType = FactorValueType.Critical;
        }
        else if (skillType == SkillType.FireExplosion)
        {
            // This and the explosion entries below set only Direct and a 3-second duration, so
            // coolTime stays at 25.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.ArcaneFlashExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.IceExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.GreenFireExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.RainbowExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.FireballExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.LightningFlashExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.LightningFlash)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.FlyToGoal;
            skill.affectRange = 1f;
            // Hits an area of range 1 on arrival; the cooldown is 35 s.
            skill.coolTime = 35;
        }
        else if (skillType == SkillType.BigFireBall)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.FlyToGoal;
            skill.affectRange = 1f;
            // Cooldown 23 s, affectRange 1.
            skill.coolTime = 23;
        }
        else if (skillType == SkillType.BigFireBallExplosion)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
        }
        else if (skillType == SkillType.ExplosionArrow)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.FlyToGoal;
            skill.coolTime = 10;
        }
        else if (skillType == SkillType.DieEffect || skillType == SkillType.DieEffect2)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 1f;
        }
        else if (skillType == SkillType.HolyFlash)
        {
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 3;
            skill.coolTime = 7;
        }
        else if (skillType == SkillType.Flare26)
        {
            // A 10-second defence buff using the SE motion; GetSkillList gives it only to Tanker
            // units.
            skill.skillType = skillType;
            skill.bulletType = BulletType.Direct;
            skill.finishTime = 10;
            skill.coolTime = 30;
            skill.valueType = SkillValueType.Buff;
            skill.factorValueType = FactorValueType.Defence;
            skill.attackMotion = StateType.SE.ToString();
        }
        return skill;
    }

    /// <summary>
    /// Order matters: when trimmed by stage, only the first entries are kept.
    /// </summary>
    public static List<SkillType> GetSkillList(UnitClass unitClass, UnitType unitType, bool applyStageLevel = false)
    {
        List<SkillType> skills = new List<SkillType>();
        if (unitClass == UnitClass.Melee)
        {
            switch(unitType)
            {
                // Monster melee units get no skills.
                case UnitType.Monster:
                    break;
                default:
                    {
                        if (unitType == UnitType.DrakeMeleeDealer)
                        {
                            // Random.Range with int bounds excludes 3, so each fire skill has a
                            // one-in-three chance. It is added first, so it stays even when the
                            // stage trim keeps one skill.
                            int rand = UnityEngine.Random.Range(0, 3);
                            if(rand == 0)
                                skills.Add(SkillType.Fire30);
                            else if(rand == 1)
                                skills.Add(SkillType.Fire31);
                            else
                                skills.Add(SkillType.FireBreath);
                        }

                        // Every non-monster melee type gets these three; drakes therefore have
                        // five skills and the others four.
                        skills.Add(SkillType.LightningExplosion);
                        skills.Add(SkillType.BloodEffect1Flash);
                        skills.Add(SkillType.HitEffect4Flash);

                        if (unitType == UnitType.Tanker)
                        {
                            skills.Add(SkillType.Flare26);
                        }
                        else
                        {
                            skills.Add(SkillType.GroundImpact);
                        }
                        break;
                    }
            }
        }
        else if (unitClass == UnitClass.Mage)
        {
            switch (unitType)
            {
                // Mage types without a case here get an empty list.
                case UnitType.DefaultMageDealer:
                case UnitType.Buffer:
                    {
                        skills.Add(SkillType.LightningBolt);
                        skills.Add(SkillType.Virtical17);
                        skills.Add(SkillType.LightningFlash);
                        skills.Add(SkillType.BigFireBall);
                        break;
                    }
                case UnitType.DarkMageDealer:
                    {
                        skills.Add(SkillType.BlackHole);
                        skills.Add(SkillType.DeathExplosion);
                        skills.Add(SkillType.BigFireBall);
                        skills.Add(SkillType.Blind);
                        break;
                    }
                case UnitType.Healer:
                    {
                        skills.Add(SkillType.ArcaneFlash);
                        skills.Add(SkillType.HeailngRitual);
                        skills.Add(SkillType.HolyDefenseBase);
                        skills.Add(SkillType.ShieldSphere);
                        break;
                    }
            }
        }
        else if (unitClass == UnitClass.Range)
        {
            // Every ranged unit gets the same four skills, whatever its type.
            skills.Add(SkillType.Multishot);
            skills.Add(SkillType.FireExplosion);
            skills.Add(SkillType.FireRain);
            skills.Add(SkillType.VisionBuff);
        }

        if (applyStageLevel && SingletonMono<GameManager>.Instance.stage < 100)
        {
            // Keeps one skill per 20 stages, rounded up and clamped to the list size: stage 1
            // keeps 1, stage 21 keeps 2, stage 61 keeps 4, and stage 0 still keeps 1. From stage
            // 100 on, the list is not trimmed.
            int skillCount = Mathf.Clamp(Mathf.CeilToInt(SingletonMono<GameManager>.Instance.stage / 20f), 1, skills.Count);
            skills = skills.GetRange(0, skillCount);
        }
        return skills;
    }

    #endregion
}
