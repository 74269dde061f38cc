/*
 * Keeps one player's or one opponent's saved profile and converts it between the flat JSON strings
 * exchanged through WWWManager and the live SlotData and CharacterData objects. SetData rebuilds
 * the characters, slots, skills, stats and PvP records from the string fields as they stand, then
 * sets loadComplete and raises loadCompleteEvent. SaveToServer turns the same objects back into
 * those strings and then asks WWWManager to save. Both directions index the arrays by position, so
 * the character order built from UnitID and the number of entries per character must match between
 * a save and the next load. Other methods call SetNeedToSave, and the next Update does one save
 * that covers all of those changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's (or an opponent's) saved state as the server keeps it. Slots, characters, skill and
/// stat levels and PvP records travel as JSON strings of ArrayIndexes.
/// </summary>
public class UserData {
	#region Variables
	/// <summary>
	/// SetData takes names from this array by position in the character list. A character past the
	/// end of the array is named by its UnitID instead.
	/// </summary>
	static readonly string[] unitNames = { "Duran", "Klein", "Kaishu", "Margar", "Leucine", "Eascal", "Jaycle", "Martin", "Kai", "Crobie",
		"Case", "Terrsmith", "Torenc", "Barrtom", "Telon", "Milen", "Syuiki", "Rara", "Liseulei", "Christine" };

	public event LoadCompleteEventHandler loadCompleteEvent;

	public bool isAlly = true;
	public bool loadComplete = false;
	public bool loadPortrait = false;

	public string userID;
	public string userGID;
	public string userName;
	public string userPortrait;
	public int currentStage = 1;
	public int maxClearStage;
	public int gold;
	public int jewel;
	public int heart;
	public string heartRegenDate;
	public int slotDataNo;
	public string slotData;
	public int charDataNo;
	public string charData;
	public string skillLevelData;
	public string statLevelData;
	public int PvPDataNo;
	public string PvP3Data;
	public string PvP5Data;
	public string PvP8Data;
	public string lastLoginDate;
	public string lastPvPDate;
	public bool reviewed;

	// The team's current power for 3, 5 and 8 units.
	public int PvP3Power { get { return GetBattlePower(3); } }
	public int PvP5Power { get { return GetBattlePower(5); } }
	public int PvP8Power { get { return GetBattlePower(8); } }

	public SlotData[] characterSlot = new SlotData[Global.MAX_CHARACTER_SLOT];
	public List<CharacterData> characterDataList = new List<CharacterData>();

	// Wins and losses by PvPType.
	int[] pvpWin = new int[3];
	/// <summary>
	/// Index 0, 1 and 2 of both arrays pair with PvP3Data, PvP5Data and PvP8Data in SetData and
	/// SaveToServer, so a PvPType cast to int must fall in 0 to 2.
	/// </summary>
	int[] pvpLose = new int[3];
	/// <summary>
	/// SetNeedToSave sets this flag and Update clears it. However many changes happen in between,
	/// they produce only one SaveToServer call.
	/// </summary>
	bool needToSave = false;
	#endregion

	#region Load and save
	public void LoadFromServer() {
		SingletonMono<WWWManager>.Instance.LoadGameData();
	}

	/// <summary>
	/// Builds slots and characters from the loaded strings; empty strings make a new player's data.
	/// </summary>
	public void SetData() {
		characterDataList.Clear();
		// Characters are rebuilt in enum order, and this order is what the position-based chars,
		// skills and stats arrays refer to. If UnitID values were reordered between a save and a
		// load, the data would attach to the wrong characters.
		for (UnitID id = UnitID.ARCHER; id <= UnitID.Warrior; id++) {
			int i = characterDataList.Count;
			// ARCHER is the only ranged class; every other unit is melee.
			UnitClass uc = (id == UnitID.ARCHER) ? UnitClass.Range : UnitClass.Melee;
			characterDataList.Add(new CharacterData(id, uc, GetUnitType(id), i < unitNames.Length ? unitNames[i] : id.ToString()));
		}

		// Each slot entry is an allocated UnitID, or -1 for a closed slot. For example, [3, -1]
		// opens slot 0 holding unit 3, and closes slot 1, whose -1 is clamped to UnitID 0. Slots
		// past the end of the array keep a fresh SlotData's defaults.
		int[] slots = FromJson(slotData);
		for (int i = 0; i < characterSlot.Length; i++) {
			characterSlot[i] = new SlotData();
			if (slots.Length > i) {
				characterSlot[i].SetOpen(slots[i] >= 0);
				characterSlot[i].SetAllocateUnitID((UnitID)Mathf.Max(slots[i], 0));
			}
		}

		int[] chars = FromJson(charData);
		int[] skills = FromJson(skillLevelData);
		int[] stats = FromJson(statLevelData);
		for (int i = 0; i < characterDataList.Count; i++) {
			CharacterData cd = characterDataList[i];
			// Each character takes two ints, a purchased flag and a bonus power. For example,
			// character 2 reads chars[4] and chars[5].
			if (chars.Length >= (i + 1) * 2) {
				cd.purchased = chars[i * 2] == 1;
				cd.bonusAttackPower = chars[i * 2 + 1];
			}
			for (int j = 0; j < Global.MAX_SKILL_DATA; j++) {
				// Each character takes MAX_SKILL_DATA pairs of (type, level). If MAX_SKILL_DATA
				// were 3, character 1's skill 2 would start at (1*3+2)*2 = 10. A pair whose type
				// is None is skipped, so that skill position stays unset.
				int k = (i * Global.MAX_SKILL_DATA + j) * 2;
				if (skills.Length > k + 1 && skills[k] != (int)SkillType.None) cd.SetSkill(j, (SkillType)skills[k], skills[k + 1]);
			}
			for (int j = 0; j < Global.MAX_STAT_DATA; j++) {
				// Stats are flat, with MAX_STAT_DATA levels per character and no pairing.
				if (stats.Length > i * Global.MAX_STAT_DATA + j) cd.UpgradeLevel[j] = stats[i * Global.MAX_STAT_DATA + j];
			}
		}

		// A new player starts with the first slot open and the first unit in it.
		if (slots.Length == 0) {
			characterSlot[0].SetOpen(true);
			characterSlot[0].SetAllocateUnitID(characterDataList[0].unitID);
			characterDataList[0].purchased = true;
		}

		SetPvPRecord(0, FromJson(PvP3Data));
		SetPvPRecord(1, FromJson(PvP5Data));
		SetPvPRecord(2, FromJson(PvP8Data));

		// loadComplete is set before the event is raised, so handlers already see the data as
		// loaded. Only an opponent (isAlly false) starts loading its portrait here.
		loadComplete = true;
		if (!isAlly) LoadPortrait();
		if (loadCompleteEvent != null) loadCompleteEvent();
	}

	static UnitType GetUnitType(UnitID id) {
		switch (id) {
		case UnitID.ARCHER:
		case UnitID.Avenger:
		case UnitID.CLASHER:
		case UnitID.Enforcer:
		case UnitID.Thunderer:
			return UnitType.Dealer;
		case UnitID.Captain:
		case UnitID.Champion:
		case UnitID.Steelclad:
		case UnitID.Thunderguard:
			return UnitType.Tanker;
		}
		// Every UnitID not listed above, including any added later, becomes DrakeMeleeDealer.
		return UnitType.DrakeMeleeDealer;
	}

	void SetPvPRecord(int index, int[] record) {
		// An empty or one-value record returns early and leaves the counts from before in place;
		// SetData does not reset them.
		if (record.Length < 2) return;
		pvpWin[index] = record[0];
		pvpLose[index] = record[1];
	}

	public void SaveToServer() {
		List<int> slots = new List<int>();
		for (int i = 0; i < characterSlot.Length; i++) {
			// A closed slot is written as -1, which SetData reads back as closed.
			slots.Add(characterSlot[i].isOpen ? (int)characterSlot[i].allocatedUnitID : -1);
		}
		slotDataNo = slots.Count;
		slotData = ToJson(slots);

		List<int> chars = new List<int>();
		List<int> skills = new List<int>();
		List<int> stats = new List<int>();
		for (int i = 0; i < characterDataList.Count; i++) {
			CharacterData cd = characterDataList[i];
			chars.Add(cd.purchased ? 1 : 0);
			chars.Add(cd.bonusAttackPower);
			for (int j = 0; j < Global.MAX_SKILL_DATA; j++) {
				// A character with fewer skills than MAX_SKILL_DATA is padded with (None, 0), and
				// skills beyond that count are not written. This keeps every character the same
				// width, so the offsets SetData computes still line up.
				skills.Add(j < cd.skillList.Count ? (int)cd.skillList[j].skillType : (int)SkillType.None);
				skills.Add(j < cd.skillList.Count ? cd.skillList[j].level : 0);
			}
			// The whole UpgradeLevel array is written, but SetData reads exactly MAX_STAT_DATA
			// values per character. The two lengths must match, or later characters' stats shift.
			stats.AddRange(cd.UpgradeLevel);
		}
		charDataNo = characterDataList.Count;
		charData = ToJson(chars);
		skillLevelData = ToJson(skills);
		statLevelData = ToJson(stats);

		PvPDataNo = pvpWin.Length;
		PvP3Data = ToJson(new List<int> { pvpWin[0], pvpLose[0] });
		PvP5Data = ToJson(new List<int> { pvpWin[1], pvpLose[1] });
		PvP8Data = ToJson(new List<int> { pvpWin[2], pvpLose[2] });

		SingletonMono<WWWManager>.Instance.SaveGameData();
	}

	static string ToJson(List<int> list) {
		ArrayIndexes ai = new ArrayIndexes();
		ai.indexes = list.ToArray();
		return JsonUtility.ToJson(ai);
	}

	static int[] FromJson(string json) {
		// A null or empty string gives an empty array, and so does JSON without indexes. Every
		// reader in SetData treats an empty array as no data.
		if (string.IsNullOrEmpty(json)) return new int[0];
		return JsonUtility.FromJson<ArrayIndexes>(json).indexes ?? new int[0];
	}

	public void SetNeedToSave() {
		needToSave = true;
	}

	/// <summary>
	/// Runs the cooldowns of the skills whose unit is in battle, and one save when one was asked for.
	/// </summary>
	public void Update(float deltaTime) {
		for (int i = 0; i < characterDataList.Count; i++) {
			Unit unit = characterDataList[i].allocatedUnit;
			// Skills of a character with no unit in battle, or with a dead unit, do not cool down.
			if (unit == null || !unit.IsAlive()) continue;
			for (int j = 0; j < characterDataList[i].skillList.Count; j++) {
				characterDataList[i].skillList[j].UpdateCoolTime(deltaTime, unit.coolTimeRate);
			}
		}

		if (needToSave) {
			needToSave = false;
			SaveToServer();
		}
	}

	public void LoadPortrait() {
		// OnLoadImage unsubscribes itself on its first call, so each LoadPortrait call waits for
		// one loadImageEvent.
		WWWManager.loadImageEvent += OnLoadImage;
		SingletonMono<WWWManager>.Instance.LoadImage(userPortrait, isAlly);
	}

	void OnLoadImage() {
		WWWManager.loadImageEvent -= OnLoadImage;
		loadPortrait = true;
	}
	#endregion

	#region Assets
	public void IncreaseAsset(AssetType at, int amount) {
		// Any AssetType other than Gold or Jewel changes heart. Nothing here checks the balance,
		// so ConsumeAsset can take it below zero; IsConsumeableAsset is the separate check.
		if (at == AssetType.Gold) gold += amount;
		else if (at == AssetType.Jewel) jewel += amount;
		else heart += amount;
	}

	public void ConsumeAsset(AssetType at, int amount) {
		IncreaseAsset(at, -amount);
	}

	public bool IsConsumeableAsset(AssetType at, int amount) {
		return GetAsset(at) >= amount;
	}

	public int GetAsset(AssetType at) {
		if (at == AssetType.Gold) return gold;
		if (at == AssetType.Jewel) return jewel;
		return heart;
	}

	/// <summary>
	/// Hearts are left as they are.
	/// </summary>
	public void ClearAsset() {
		gold = 0;
		jewel = 0;
		SingletonMono<UIManager>.Instance.UpdateAssetText();
		SetNeedToSave();
	}
	#endregion

	#region Stages
	public int GetRestartStage() {
		// A currentStage of 0 or less restarts at stage 1.
		return Mathf.Max(currentStage, 1);
	}

	public void SetCurrentStage(int stage) {
		currentStage = stage;
	}

	/// <summary>
	/// A stage cleared for the first time (since the last revive) adds its bonus power to the units
	/// in the slots.
	/// </summary>
	public void SetMaxClearedStage(int stage) {
		// A stage equal to or lower than the best one gives no bonus, so replaying a cleared stage
		// adds nothing. Empty slots are skipped. A unit already on the field has its attack data
		// recomputed so the bonus applies at once.
		if (stage <= maxClearStage) return;
		maxClearStage = stage;
		for (int i = 0; i < characterSlot.Length; i++) {
			if (characterSlot[i].allocatedUnitID == UnitID.Empty) continue;
			CharacterData cd = Singleton<DataManager>.Instance.GetCharacterData(characterSlot[i].allocatedUnitID);
			cd.bonusAttackPower += DataManager.GetBonusBattlePower(stage);
			if (cd.allocatedUnit != null) Singleton<DataManager>.Instance.SetUnitAttackData(cd.allocatedUnit);
		}
	}
	#endregion

	#region Daily reward and review
	/// <summary>
	/// True once a day: the first call on a day after the last login's day records today.
	/// </summary>
	public bool IsNeedToReward() {
		// Only the local calendar dates are compared. A lastLoginDate that DateTime.Parse cannot
		// read throws here.
		if (!string.IsNullOrEmpty(lastLoginDate) && DateTime.Parse(lastLoginDate).Date == DateTime.Now.Date) return false;
		lastLoginDate = Util.Now();
		SetNeedToSave();
		return true;
	}

	public void CheckReview() {
		reviewed = true;
		SetNeedToSave();
	}
	#endregion

	#region PvP
	public bool CanPvP() {
		// An empty lastPvPDate means no battle has been recorded, so PvP is allowed. Otherwise
		// Global.AD_SHOW_DELAY_TIME must pass after SetLastPvPDateNow.
		return string.IsNullOrEmpty(lastPvPDate) || Util.IsOverTime(lastPvPDate, Global.AD_SHOW_DELAY_TIME);
	}

	public void SetLastPvPDateNow() {
		lastPvPDate = Util.Now();
	}

	public void SetPvPWin(PvPType pvpType, bool win) {
		if (win) pvpWin[(int)pvpType]++;
		else pvpLose[(int)pvpType]++;
		SetNeedToSave();
	}

	public int GetTotalWin() {
		return pvpWin[0] + pvpWin[1] + pvpWin[2];
	}

	public int GetTotalLose() {
		return pvpLose[0] + pvpLose[1] + pvpLose[2];
	}

	public int GetTotalWinRate() {
		int total = GetTotalWin() + GetTotalLose();
		// Integer division truncates the percentage. For example, 2 wins and 1 loss give 200 / 3 =
		// 66.
		return (total == 0) ? 0 : GetTotalWin() * 100 / total;
	}

	public int GetTotalBattlePower() {
		return GetBattlePower(Global.MAX_CHARACTER_SLOT);
	}

	/// <summary>
	/// The power of the first count units in the slots.
	/// </summary>
	int GetBattlePower(int count) {
		int power = 0;
		// Only filled slots use up count, so empty slots are passed over. For example, slots [A,
		// Empty, B, C] with count 2 sum A and B. Every CharacterData whose unitID matches the slot
		// adds its power.
		for (int i = 0; i < characterSlot.Length && count > 0; i++) {
			if (characterSlot[i].allocatedUnitID == UnitID.Empty) continue;
			for (int j = 0; j < characterDataList.Count; j++) {
				if (characterDataList[j].unitID == characterSlot[i].allocatedUnitID) power += characterDataList[j].GetTotalBattlePower();
			}
			count--;
		}
		return power;
	}
	#endregion
}
