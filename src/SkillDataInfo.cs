/*
 * Tracks one skill's level, its cooldown progress and the display text for it. A per-frame caller
 * drives UpdateCoolTime with elapsed time and the current rate. Progress builds up in
 * detailInfo.sumCoolTime until it reaches the skill's base cooldown from SkillManager times that
 * rate. Then the skill turns ready, progress resets to zero, readyTime is stamped and
 * readySkillEvent fires. UseSkill clears the ready flag so the next UpdateCoolTime calls start
 * counting again. UpdateSkillDetailInfo rebuilds the icon, title, value, localized texts and
 * upgrade cost from the level, and IncreaseLevel runs it after each level-up.
 */
using UnityEngine;

public class SkillDataInfo
{
	public int level;
	public SkillType skillType;
	/// <summary>
	/// Starts false, so a new instance stays on cooldown until UpdateCoolTime has built up a full
	/// cooldown.
	/// </summary>
	private bool canUseSkill;
	public SKillDetailInfo detailInfo = new SKillDetailInfo();
	/// <summary>
	/// Holds the rate most recently passed to UpdateCoolTime, and 1 before the first call.
	/// GetCoolTime and both remaining-time queries scale by this stored copy, so they reflect the
	/// last tick's rate.
	/// </summary>
	private float coolTimeRate = 1;
	public bool autoCast = true;

	/// <summary>
	/// Set from Util.Now() each time the skill turns ready; it stays empty until that first
	/// happens.
	/// </summary>
	public string readyTime = string.Empty;

	public event ReadySkillEventHandler readySkillEvent;

	/// <summary>
	/// Example: a base coolTime of 10 with a rate of 0.8 gives 8.
	/// </summary>
	public float GetCoolTime() { return SkillManager.GetSkill(skillType).coolTime * coolTimeRate; }

	/// <summary>
	/// Returns the skill to not ready with zero progress, so a full cooldown must pass again before
	/// CanUseSkill returns true.
	/// </summary>
	public void ResetSkillCooltime()
	{
		canUseSkill = false;
		detailInfo.ResetSkillCooltime ();
	}

	/// <summary>
	/// Only clears the flag. sumCoolTime was already zeroed when the skill turned ready, so
	/// counting restarts from zero on the next UpdateCoolTime.
	/// </summary>
	public void UseSkill()
	{
		canUseSkill = false;
	}

	public bool CanUseSkill()
	{
		return canUseSkill;
	}

	public Skill GetSkill()
	{
		return SkillManager.GetSkill (skillType);
	}

	/// <summary>
	/// Example: a scaled cooldown of 8 with 3 built up gives 5. Progress can pass the cooldown by
	/// up to one deltaTime before the next call sets the flag, so for one tick the result can be
	/// slightly below zero.
	/// </summary>
	public float GetRemainCoolTime()
	{
		if (canUseSkill)
			return 0;

		return GetCoolTime() - detailInfo.sumCoolTime;
	}

	public float GetElapsedCoolTimeRatio()
	{
		if (canUseSkill)
			return 1;

		// This is the elapsed fraction, going from 0 up to 1. A zero
		// coolTime here divides to Infinity or NaN.
		return detailInfo.sumCoolTime / GetCoolTime();
	}

	/// <summary>
	/// The rate is stored before the ready check, so it updates even while the skill is ready. The
	/// skill turns ready on the call after progress reaches the cooldown, and progress from that
	/// call is not carried over. Example: with cooldown 3 and deltaTime 1, calls one to three raise
	/// sumCoolTime to 1, 2 and 3; the fourth finds 3 not below 3 and marks the skill ready.
	/// </summary>
	public void UpdateCoolTime(float deltaTime, float coolTimeRate)
	{
		this.coolTimeRate = coolTimeRate;

		if (canUseSkill)
			return;

		if (detailInfo.sumCoolTime < GetCoolTime ())
		{
			detailInfo.sumCoolTime += deltaTime;
		}
		else
		{
			canUseSkill = true;
			detailInfo.sumCoolTime = 0f;
			readyTime = Util.Now();

			// Subscribers are optional; without this check, a skill with none would throw here.
			if (readySkillEvent != null)
				readySkillEvent ();
		}
	}

	/// <summary>
	/// Refreshes the texts and cost so they match the new level at once.
	/// </summary>
	public void IncreaseLevel()
	{
		level++;
		UpdateSkillDetailInfo();
	}

	/// <summary>
	/// The display level is one above the stored level, so stored level 0 reads lv1 and every
	/// formula below uses level + 1.
	/// </summary>
	int GetLevel() { return level + 1; }
	/// <summary>
	/// Texts come from Locale.Text at call time, so after a language change this must run again to
	/// update them. A skillType with no case keeps its previous icon, title, value and cost, while
	/// the cooldown line is always rewritten. Example: Blind at stored level 2 uses GetLevel 3, so
	/// value is 5 + 3 = 8 and valueText ends with +8 followed by the Sec word.
	/// </summary>
	public void UpdateSkillDetailInfo()
	{
		switch(skillType)
		{
		case SkillType.BloodEffect1Flash:
			detailInfo.icon = "0045_swordstrike_64";
			detailInfo.title = Locale.Text ("Sword Strike") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			// The percentage is value times 100 rounded up with CeilToInt, so the multiplier reads
			// as a percentage of Attack.
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.LightningExplosion:
			detailInfo.icon = "Ball Lightning 01";
			detailInfo.title = Locale.Text ("Lightning") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.HitEffect4Flash:
			detailInfo.icon = "0046_breakweapon_64";
			detailInfo.title = Locale.Text ("Smash") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.GroundImpact:
			detailInfo.icon = "Seismic Slam 01";
			detailInfo.title = Locale.Text ("Ground Impact") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			// A factor of 2 doubles the upgrade cost above level 0: stored level 3 costs 120 here,
			// against 60 with the default factor.
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.Flare26:
			detailInfo.icon = "0075_human_howl_64";
			detailInfo.title = Locale.Text ("Provocation") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			detailInfo.valueText = Locale.Text ("Defence") + ": " + Locale.Text ("Defence") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.LightningBolt:
			detailInfo.icon = "0070_lightning_64";
			detailInfo.title = Locale.Text ("Lightning") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.HeailngRitual:
			detailInfo.icon = "0044_holyhand_64";
			detailInfo.title = Locale.Text ("Team Heal") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Heal") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.Virtical17:
			detailInfo.icon = "0001_starfall_64";
			detailInfo.title = Locale.Text ("Starfall") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.BigFireBall:
			detailInfo.icon = "Meteor 01";
			detailInfo.title = Locale.Text ("Fireball") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.BlackHole:
			detailInfo.icon = "Eclipse";
			detailInfo.title = Locale.Text ("Blackhole") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.LightningFlash:
			detailInfo.icon = "Ball Lightning 01";
			detailInfo.title = Locale.Text ("Lightning Ball") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.DeathExplosion:
			detailInfo.icon = "Raise Undead";
			detailInfo.title = Locale.Text ("Corpse Explosion") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.Blind:
			detailInfo.icon = "Force Push 02";
			detailInfo.title = Locale.Text ("Blind") + " lv" + GetLevel ();
			detailInfo.value = 5f + 1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Debuff") + ": " + Locale.Text ("Duration") + " +" + Mathf.CeilToInt (detailInfo.value)+ " " + Locale.Text ("Sec");
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.ArcaneFlash:
			detailInfo.icon = "Ice Barrier";
			detailInfo.title = Locale.Text ("Magical Arrow") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Spell Power") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.HolyDefenseBase:
			detailInfo.icon = "Coin_03";
			detailInfo.title = Locale.Text ("Holy Defense") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			// This case prints value through Util.ToString without multiplying by 100, unlike the
			// percentage cases.
			detailInfo.valueText = Locale.Text("Team Damage Decrease") + " +" + Util.ToString(detailInfo.value) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.ShieldSphere:
			detailInfo.icon = "Divine Aura 02";
			detailInfo.title = Locale.Text ("Divine Shield") + " lv" + GetLevel ();
			detailInfo.value = 5f + 0.2f * GetLevel();
			detailInfo.valueText = Locale.Text ("Divine") + ": " + Locale.Text ("Duration") + " +" + Util.ToString(detailInfo.value) + " " + Locale.Text ("Sec");
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.Multishot:
			detailInfo.icon = "Multishot";
			detailInfo.title = Locale.Text ("Multishot") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.FireRain:
			detailInfo.icon = "Burning Arrow";
			detailInfo.title = Locale.Text ("Burning Arrow") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.1f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level, 2);
			break;

		case SkillType.FireExplosion:
			detailInfo.icon = "Windshot";
			detailInfo.title = Locale.Text ("Explosion Arrow") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			detailInfo.valueText = Locale.Text ("Damage") + ": " + Locale.Text ("Attack") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;

		case SkillType.VisionBuff:
			detailInfo.icon = "Dispel";
			detailInfo.title = Locale.Text ("Critical Buff") + " lv" + GetLevel ();
			detailInfo.value = 1f + 0.3f * GetLevel();
			detailInfo.valueText = Locale.Text ("Buff") + ": " + Locale.Text("Team Critical") + " +" + Mathf.CeilToInt (detailInfo.value * 100f) + "%";
			detailInfo.needAmount = GetAmount (level);
			break;
		}

		// Shows the base coolTime from SkillManager, not the coolTimeRate-scaled value that
		// GetCoolTime returns.
		detailInfo.coolTime = Locale.Text ("Cool Time") + ": " + Util.ToString (SkillManager.GetSkill (skillType).coolTime) + " " + Locale.Text ("Sec");
	}

	/// <summary>
	/// Uses the stored level, not GetLevel. Level 0 costs a flat 100; from level 1 on, the cost is
	/// level × 20 × factor, so level 1 with factor 1 costs 20 and level 5 with factor 2 costs 200.
	/// </summary>
	int GetAmount(int level, int factor = 1)
	{
		if (level == 0)
			return 100;

		return level * 20* factor;
	}
}


/// <summary>
/// Plain data that SkillDataInfo writes into: display strings and cost from UpdateSkillDetailInfo,
/// and sumCoolTime, the cooldown progress in the same units as the deltaTime passed to
/// UpdateCoolTime.
/// </summary>
public class SKillDetailInfo
{
	public string icon;
	public string title;
	public string valueText;
	public float value;
	public string coolTime;
	public float sumCoolTime;
	public int needAmount;

	public void ResetSkillCooltime()
	{
		sumCoolTime = 0;
	}
}
