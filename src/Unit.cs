using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighter on the battlefield. It finds the nearest enemy, closes to its range, attacks on its
/// attack-speed timer and casts its ready skills. Melee and Range say how it reaches and hits.
/// </summary>
public abstract class Unit : MonoBehaviour {
	#region Variables
	const float moveSpeed = 1.5f;
	const float attackMotionTime = 0.3f;

	public UnitID unitID;
	public UnitType unitType;
	public UnitTeam unitTeam;

	public int maxHp;
	public int hpRegen;
	public float evadeRate;
	public float attackSpeed = 2f;
	public float coolTimeRate = 1f;

	protected float attackRange = 1f;
	protected Unit target;

	int hp;
	int attack;
	int defence;
	float criticalRate;
	bool isDie = false;

	float sumAttackTime;
	float sumRegenTime;
	float stayTime;
	// Remaining time and value of each buff, indexed by FactorValueType.
	float[] buffTime = new float[System.Enum.GetNames(typeof(FactorValueType)).Length];
	float[] buffValue = new float[System.Enum.GetNames(typeof(FactorValueType)).Length];
	// A stage enemy's own skills; the player's and the PvP opponent's skills live in DataManager.
	List<Skill> skills;

	tk2dSpriteAnimator animator;
	Transform hpBar;
	#endregion

	#region MonoBehaviour functions
	void Update() {
		float deltaTime = GameManager.GetDeltaTime();
		if (isDie || deltaTime == 0f)
			return;

		for (int i = 0; i < buffTime.Length; i++)
			buffTime[i] -= deltaTime;
		UpdateRegen(deltaTime);
		UpdateSkillCoolTime(deltaTime);
		sumAttackTime += deltaTime;

		// A unit stays still while its attack or skill motion plays, and while it is blind.
		if (stayTime > 0f) {
			stayTime -= deltaTime;
			return;
		}
		if (HasBuff(FactorValueType.Abnormal))
			return;

		if (target == null || target.IsDie())
			target = SingletonMono<UnitManager>.Instance.GetNearestEnemy(this);
		if (target == null) {
			Play("Idle");
			return;
		}

		Vector2 toTarget = target.GetCurPos() - GetCurPos();
		Face(toTarget.x);
		if (toTarget.magnitude > attackRange) {
			Play("Walk");
			transform.position = GetCurPos() + toTarget.normalized * Mathf.Min(moveSpeed * deltaTime, toTarget.magnitude - attackRange);
			return;
		}

		if (CastReadySkill())
			return;

		if (sumAttackTime >= attackSpeed) {
			sumAttackTime = 0f;
			stayTime = attackMotionTime;
			Play("Attack");
			Attack();
		} else {
			Play("Idle");
		}
	}
	#endregion

	#region Init
	/// <summary>
	/// UnitManager sets unitTeam and unitType first. Init turns an enemy to face left, keeping the
	/// size of the scale, and gives a stage enemy the skills of its class and type.
	/// </summary>
	public virtual void Init() {
		animator = GetComponent<tk2dSpriteAnimator>();
		hpBar = transform.Find("HPBar");
		Face(unitTeam == UnitTeam.Ally ? 1f : -1f);
		Play("Idle");

		if (unitTeam == UnitTeam.Enemy && !SingletonMono<GameManager>.Instance.isPvPMode) {
			skills = new List<Skill>();
			List<SkillType> skillTypes = SkillManager.GetSkillList(UnitManager.GetUnitClass(this), unitType, true);
			for (int i = 0; i < skillTypes.Count; i++)
				skills.Add(SkillManager.GetSkill(skillTypes[i]));
		}
	}

	protected void SetScale(float scale) {
		transform.localScale = new Vector3(scale, scale, 1f);
	}

	void Face(float x) {
		Vector3 scale = transform.localScale;
		scale.x = (x < 0f) ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;
	}
	#endregion

	#region Stats
	public void SetAttack(int attack) {
		this.attack = attack;
	}

	public void SetDefence(int defence) {
		this.defence = defence;
	}

	public void SetCriticalRate(float criticalRate) {
		this.criticalRate = criticalRate;
	}

	/// <summary>
	/// Sets the max HP and adds the HP gained to the current HP, so a new unit starts full and an
	/// upgrade heals by its gain. A dead unit stays down.
	/// </summary>
	public void AddMaxHP(int maxHp) {
		int gain = maxHp - this.maxHp;
		this.maxHp = maxHp;
		if (!isDie)
			SetHP(hp + gain);
	}

	/// <summary>
	/// A tanker's attack data is its max HP.
	/// </summary>
	public void SetMaxHPEx(int maxHp) {
		AddMaxHP(maxHp);
	}

	public int GetAttack(bool withBuff) {
		return withBuff ? Mathf.CeilToInt(attack * GetBuffRate(FactorValueType.Attack)) : attack;
	}

	public int GetDefence(bool withBuff) {
		return withBuff ? Mathf.CeilToInt(defence * GetBuffRate(FactorValueType.Defence)) : defence;
	}

	public bool IsDie() {
		return isDie;
	}

	public bool IsAlive() {
		return !isDie;
	}

	public Vector2 GetCurPos() {
		return transform.position;
	}

	void SetHP(int hp) {
		this.hp = Mathf.Clamp(hp, 0, maxHp);
		hpBar.localScale = new Vector3((float)this.hp / maxHp, 1f, 1f);
	}

	void UpdateRegen(float deltaTime) {
		sumRegenTime += deltaTime;
		if (sumRegenTime >= 1f) {
			sumRegenTime = 0f;
			SetHP(hp + hpRegen);
		}
	}
	#endregion

	#region Buff
	/// <summary>
	/// Defence, Attack and Critical buffs multiply by value; DamageReduce takes value percent off
	/// the damage; Unbeatable and Abnormal (blind) only last their time.
	/// </summary>
	public void SetBuff(FactorValueType factorValueType, float time, float value) {
		buffTime[(int)factorValueType] = time;
		buffValue[(int)factorValueType] = value;
	}

	bool HasBuff(FactorValueType factorValueType) {
		return buffTime[(int)factorValueType] > 0f;
	}

	float GetBuffRate(FactorValueType factorValueType) {
		return HasBuff(factorValueType) ? buffValue[(int)factorValueType] : 1f;
	}
	#endregion

	#region Hit
	/// <summary>
	/// A hit from the own team heals. A hit from the other team is damage: evaded by chance unless
	/// it is an area hit (a skill's timed hit or a splash), lowered by defence and a damage-reduce
	/// buff, doubled by the attacker's critical, nothing while unbeatable.
	/// </summary>
	public void OnBeHit(Unit attacker, int value, bool areaHit) {
		if (isDie || value <= 0)
			return;

		if (attacker.unitTeam == unitTeam) {
			SetHP(hp + value);
			ShowCombatText(CombatTextType.Heal, value);
			return;
		}

		if (HasBuff(FactorValueType.Unbeatable))
			return;

		if (!areaHit && Random.Range(0f, 100f) < evadeRate) {
			ShowCombatText(CombatTextType.Evade, 0);
			return;
		}

		float damage = value * 100f / (100f + GetDefence(true));
		if (Random.Range(0f, 100f) < attacker.criticalRate * attacker.GetBuffRate(FactorValueType.Critical))
			damage *= 2f;
		if (HasBuff(FactorValueType.DamageReduce))
			damage = damage * (100f - buffValue[(int)FactorValueType.DamageReduce]) / 100f;

		int finalDamage = Mathf.Max(1, Mathf.CeilToInt(damage));
		SetHP(hp - finalDamage);
		ShowCombatText(CombatTextType.Damage, finalDamage);

		if (hp == 0)
			Die();
	}

	void Die() {
		isDie = true;
		Play("Die");
		SingletonMono<EffectManager>.Instance.CreateEffect(GetCurPos(), SkillType.DieEffect.ToString());

		if (SingletonMono<UnitManager>.Instance.GetSelectedCharacter() == this)
			SingletonMono<UIManager>.Instance.SelectNextCharacterButton();
	}

	void ShowCombatText(CombatTextType combatTextType, int value) {
		CombatText combatText = Util.CreateGameObject(GamePrefabType.CombatText).AddComponent<CombatText>();
		combatText.Show(GetCurPos() + Vector2.up, combatTextType, value);
	}
	#endregion

	#region Attack and skills
	protected abstract void Attack();

	void UpdateSkillCoolTime(float deltaTime) {
		if (skills == null)
			return;

		for (int i = 0; i < skills.Count; i++) {
			if (skills[i].readyToUse)
				continue;
			skills[i].sumCoolTime += deltaTime;
			skills[i].readyToUse = skills[i].sumCoolTime >= skills[i].coolTime;
		}
	}

	/// <summary>
	/// Casts one ready skill: a stage enemy's own, else the auto-cast one from DataManager that has
	/// waited longest. Its value comes from the skill's SkillDataInfo.
	/// </summary>
	bool CastReadySkill() {
		bool isAlly = (unitTeam == UnitTeam.Ally);
		Skill skill = null;
		float value = 0f;

		if (skills != null) {
			skill = skills.Find(s => s.readyToUse);
			if (skill == null)
				return false;
			// A stage enemy's skills gain a level every 10 stages.
			SkillDataInfo info = new SkillDataInfo();
			info.skillType = skill.skillType;
			info.level = SingletonMono<GameManager>.Instance.stage / 10;
			info.UpdateSkillDetailInfo();
			value = info.detailInfo.value;
		} else {
			List<SortSkill> list = Singleton<DataManager>.Instance.GetUseableSkillList(this, isAlly);
			list.Sort((a, b) => b.elapseReadyTime.CompareTo(a.elapseReadyTime));
			for (int i = 0; i < list.Count && skill == null; i++) {
				SkillDataInfo info = Singleton<DataManager>.Instance.GetSkillDataInfo(this, list[i].skill.skillType, isAlly);
				if (!info.autoCast)
					continue;
				skill = list[i].skill;
				value = info.detailInfo.value;
			}
			if (skill == null)
				return false;
		}

		// Skills without level data (the drakes' breaths) hit with the plain attack.
		if (value <= 0f)
			value = 1f;

		// Buffs and heals go to the whole team, damage and debuffs to the target.
		if (skill.valueType == SkillValueType.Buff || skill.valueType == SkillValueType.Heal) {
			List<Unit> team = SingletonMono<UnitManager>.Instance.GetInRangeSameTeamUnit(this, 100f);
			team.Add(this);
			for (int i = 0; i < team.Count; i++)
				FireSkill(skill, team[i], value);
		} else {
			FireSkill(skill, target, value);
		}

		skill.UseSkill(this, skill, isAlly);
		Play(skill.attackMotion);
		stayTime = Mathf.Max(skill.stayDelayForUseSkill, attackMotionTime);
		return true;
	}

	void FireSkill(Skill skill, Unit skillTarget, float value) {
		bool isBuff = (skill.valueType == SkillValueType.Buff || skill.valueType == SkillValueType.Debuff);
		BulletInfo bi = skill.GetBulletInfo();
		bi.attacker = this;
		bi.target = skillTarget;
		bi.value = value;

		if (bi.bt == BulletType.Direct) {
			// The effect plays on the target. One without a time of its own hits at once; a buff
			// without one lasts value seconds.
			bi.parentTransform = skillTarget.transform;
			if (bi.finishTime <= 0f)
				bi.finishTime = isBuff ? value : 0.1f;
		} else {
			bi.initPos = GetCurPos();
		}

		SingletonMono<BulletManager>.Instance.CreateBullet(bi);

		// BulletManager has set the buff; its effect then deals no hit.
		if (isBuff)
			bi.value = 0f;
	}

	void Play(string motion) {
		animator.Play(motion);
	}
	#endregion
}
