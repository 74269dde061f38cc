using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One playable unit of the player (or the opponent): what it is, whether it was hired, its upgrade
/// and skill levels, its bonus power from cleared stages, and the unit now in battle.
/// </summary>
public class CharacterData {
	public UnitID unitID;
	public UnitClass unitClass;
	public UnitType unitType;
	public string unitName;
	public string unitClassName;
	public string unitTypeName;
	public string unitIcon;
	public string unitIcon1;
	public string unitIcon2;
	public string unitPortrait;
	public bool purchased = false;
	public int bonusAttackPower = 0;
	public int[] UpgradeLevel = new int[Global.MAX_STAT_DATA];
	public List<SkillDataInfo> skillList = new List<SkillDataInfo>();
	public Unit allocatedUnit;

	public CharacterData(UnitID unitID, UnitClass unitClass, UnitType unitType, string name) {
		this.unitID = unitID;
		this.unitClass = unitClass;
		this.unitType = unitType;
		unitName = Locale.Text(name);
		unitClassName = Locale.Text(unitClass == UnitClass.Range ? "Archer" : (unitClass == UnitClass.Mage ? "Mage" : "Warrior"));
		unitTypeName = Locale.Text(unitType == UnitType.Tanker || unitType == UnitType.Healer || unitType == UnitType.Buffer ? unitType.ToString() : "Dealer");
		unitIcon = unitID.ToString();
		unitIcon1 = unitClass.ToString();
		unitIcon2 = unitType.ToString();
		unitPortrait = unitID.ToString();

		List<SkillType> skills = SkillManager.GetSkillList(unitClass, unitType);
		for (int i = 0; i < skills.Count && i < Global.MAX_SKILL_DATA; i++) {
			SetSkill(i, skills[i], 0);
		}
	}

	/// <summary>
	/// Puts a skill at index i of the list with its level, replacing what was there.
	/// </summary>
	public void SetSkill(int i, SkillType skillType, int level) {
		SkillDataInfo info = new SkillDataInfo();
		info.skillType = skillType;
		info.level = level;
		info.UpdateSkillDetailInfo();
		if (i < skillList.Count) skillList[i] = info;
		else skillList.Add(info);
	}

	public SkillDataInfo GetSkillDataInfo(SkillType skillType) {
		for (int i = 0; i < skillList.Count; i++) {
			if (skillList[i].skillType == skillType) return skillList[i];
		}
		return null;
	}

	public void ResetSkillCooltime() {
		for (int i = 0; i < skillList.Count; i++) {
			skillList[i].ResetSkillCooltime();
		}
	}

	/// <summary>
	/// The unit's attack (spell power for mages) at its upgrade level, with the bonus power.
	/// </summary>
	public int GetTotalBattlePower() {
		UpgradeType ut = (unitClass == UnitClass.Mage) ? UpgradeType.SpellPower : UpgradeType.Attack;
		return DataManager.GetLevelValue(ut, UpgradeLevel[(int)ut] + 1) + bonusAttackPower;
	}

	public string GetTotalBattlePowerString() {
		return GetTotalBattlePower().ToString();
	}

	public string GetBonusBattlePowerString() {
		return bonusAttackPower.ToString();
	}
}
