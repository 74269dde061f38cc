/*
 * Central store for the local player's UserData and an optional opponent's UserData. It finds
 * CharacterData by UnitID and turns stored upgrade levels into live Unit stats through the static
 * level formulas. It also works out costs and rewards for stages and PvP, and keeps the sound and
 * auto-play settings in PlayerPrefs. The selected character comes from UIManager's selected button
 * index. Init must run first: it reads the prefs, then starts the server load, whose completion is
 * passed on through loadCompleteEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class DataManager : Singleton<DataManager> {
    /// <summary>
    /// goldPerJewel and jewelPerHeart are the rates used by GetJewelAmountByAsset; jewelPerHeart
    /// also caps GetBonusJewel.
    /// </summary>
    const int goldPerJewel         = 10;
    const int jewelPerHeart        = 100;
    const int restartCount         = 30;
    const int needToRestartHeart   = 1;
    /// <summary>
    /// Base revive cost at stage 1; GetNeedToReviveJewel adds 5 for each later stage.
    /// </summary>
    const int needToReviveJewel    = 20;
    /// <summary>
    /// These defaults hold until GetPrefsData finds saved values; SetAutoRestart and SetAutoRevive
    /// never leave both flags on.
    /// </summary>
    bool autoRestart               = true;

    public event LoadCompleteEventHandler loadCompleteEvent;

    public UserData userData       = new UserData(); 
    /// <summary>
    /// Stays null until assigned from outside this class. Every opponent lookup reads it with no
    /// null check, so it must be set before any isAlly false call or opponent count.
    /// </summary>
    public UserData opponentUserData = null;

    public bool soundOn            = true;
    public bool musicOn            = true;
    bool autoRevive                = false;

    public SystemLanguage language;

    /// <summary>
    /// The opponent's data is ticked only while one is loaded.
    /// </summary>
    public void Update(float deltaTime) {
                userData.Update(deltaTime);
        if (opponentUserData != null) opponentUserData.Update(deltaTime);
    }

    /// <summary>
    /// Prefs are read before the server load starts, so the saved settings are in place while
    /// loading runs. The end of the load reaches callers through OnLoadComplete.
    /// </summary>
    public void Init() {
        Locale.Init();
        SetLanguage();
        GetPrefsData();

        userData.LoadFromServer();
        userData.loadCompleteEvent += OnLoadComplete;
    }

    void SetLanguage() {
        language = Application.systemLanguage;
    }

    /// <summary>
    /// The null check covers the case where nothing has subscribed to loadCompleteEvent.
    /// </summary>
    void OnLoadComplete() {
        if (loadCompleteEvent != null)
            loadCompleteEvent();
    }

    /// <summary>
    /// "SavedData" marks that the other keys were written; GetPrefsData ignores them until it is
    /// 1, so first-run defaults stay in force.
    /// </summary>
    public void SaveToPrefs() {
        PlayerPrefs.SetInt("SavedData",1);
        PlayerPrefs.SetInt("AutoRestart", Convert.ToInt32(autoRestart));
        PlayerPrefs.SetInt("AutoRevive",  Convert.ToInt32(autoRevive));
        PlayerPrefs.SetInt("SoundOn",     Convert.ToInt32(soundOn));
        PlayerPrefs.SetInt("MusicOn",     Convert.ToInt32(musicOn));
    }

    void GetPrefsData() {
        // GetInt returns 0 for a missing key, so a fresh install keeps the field defaults;
        // Convert.ToBoolean turns 0 into false and any other value into true.
        if (PlayerPrefs.GetInt("SavedData") == 1) {
            autoRestart   = Convert.ToBoolean(PlayerPrefs.GetInt("AutoRestart"));
            autoRevive    = Convert.ToBoolean(PlayerPrefs.GetInt("AutoRevive"));
            soundOn       = Convert.ToBoolean(PlayerPrefs.GetInt("SoundOn"));
            musicOn       = Convert.ToBoolean(PlayerPrefs.GetInt("MusicOn"));
        }
    }

    /// <summary>
    /// Skips entries with level 0 and entries whose CanUseSkill is false. Each kept skill carries
    /// the seconds elapsed since its readyTime, from Util.GetDiffSec. Returns an empty list when
    /// nothing qualifies.
    /// </summary>
    public List<SortSkill> GetUseableSkillList(Unit unit, bool isAlly = true) {
        List<SkillDataInfo> skillDataInfo = null;
        if (isAlly == false) skillDataInfo = GetOpponentCharacterData( unit.unitID ).skillList;
        else skillDataInfo = GetCharacterData( unit.unitID ).skillList;

        List<SortSkill> usableSkillList = new List<SortSkill>();
        
        for (int i = 0; i < skillDataInfo.Count; i++) {
            if (skillDataInfo[i].level == 0) continue;
            if (skillDataInfo[i].CanUseSkill()) {                
                SortSkill ss = new SortSkill();
                ss.skill = skillDataInfo[i].GetSkill();
                ss.elapseReadyTime = Util.GetDiffSec( skillDataInfo[i].readyTime );
                usableSkillList.Add( ss );
            }
        }
        return usableSkillList;
    }

    /// <summary>
    /// Only the first entry whose skillType matches is used; with no match nothing changes. If the
    /// unit has no CharacterData, reading skillList throws.
    /// </summary>
    public void UseSkill(Unit unit, Skill skill, bool isAlly = true) {
        List<SkillDataInfo> skillList = null;
        if (isAlly) skillList = GetCharacterData(unit.unitID, true).skillList;
        else skillList = GetOpponentCharacterData(unit.unitID).skillList;
        
        for (int i = 0; i < skillList.Count; i++) {
            if (skillList[i].skillType == skill.skillType) {
                skillList[i].UseSkill();
                break;
            }
        }
    }

    /// <summary>
    /// GetSelectedCharacterData queries UIManager on each of its two calls.
    /// </summary>
    public List<SkillDataInfo> GetSelectedCharacterSkillList() {
        if (GetSelectedCharacterData() == null) return null;
        return GetSelectedCharacterData().skillList;
    }
    
    /// <summary>
    /// index is an UpgradeType ordinal into UpgradeLevel. Returns 0 for an empty slot without a
    /// data lookup.
    /// </summary>
    public int GetUpgradeLevel(int index) {
        int slotIndex = SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex();
        if (userData.characterSlot[slotIndex].allocatedUnitID == UnitID.Empty) return 0;
        return GetCharacterData(userData.characterSlot[slotIndex].allocatedUnitID).UpgradeLevel[index];
    }

    /// <summary>
    /// The first matching slot wins; -1 means no slot holds the unit.
    /// </summary>
    int GetCharacterSlotIndexByUnitID(UnitID unitID) {
        for (int i = 0; i < userData.characterSlot.Length; i++) {
            if (userData.characterSlot[i].allocatedUnitID == unitID) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the stored level, where 0 is the base. Stat code adds 1 before calling
    /// GetLevelValue.
    /// </summary>
    public int GetUpgradeLevel(UnitID unitID, UpgradeType ut, bool isAlly = true) {
        if (isAlly) {
            return GetCharacterData(unitID, true).UpgradeLevel[(int)ut];
        } else {
            return GetOpponentCharacterData(unitID).UpgradeLevel[(int)ut];
        }
    }

    /// <summary>
    /// Raises the stored level, then reapplies every stat to the unit linked by SetAllocatedUnit.
    /// SetUnitData also resets the skill cooldowns.
    /// </summary>
    public void IncreaseUpgradeLevel(UpgradeType ut) {
                                       GetSelectedCharacterData( ).UpgradeLevel[(int)ut]++;
        SetUnitData(GetSelectedCharacterData().allocatedUnit);
    }

    /// <summary>
    /// Links the runtime Unit to its CharacterData so that IncreaseUpgradeLevel can refresh it
    /// later. Does nothing when no data is found.
    /// </summary>
    void SetAllocatedUnit(Unit unit, bool isAlly = true) {
        if (isAlly) { if (GetCharacterData(unit.unitID, true) != null) GetCharacterData(unit.unitID, true).allocatedUnit = unit; }
        else { if (GetOpponentCharacterData(unit.unitID)      != null) GetOpponentCharacterData( unit.unitID ).allocatedUnit = unit; }
    }

    /// <summary>
    /// Unlike GetSelectedCharacterData, this does not check the slot for null.
    /// </summary>
    public CharacterData GetCharacterData() {
        int slotIndex = SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex();
        return GetCharacterData(userData.characterSlot[slotIndex].allocatedUnitID, true);
    }

    public CharacterData GetCharacterData(int index) {
        if (userData.characterSlot[index] == null) return null;
        return GetCharacterData(userData.characterSlot[index].allocatedUnitID, true);
    }

    /// <summary>
    /// Linear search in which the first match wins; returns null when absent. The isAlly false
    /// branch matches GetOpponentCharacterData.
    /// </summary>
    public CharacterData GetCharacterData(UnitID unitID, bool isAlly = true) {
        if (isAlly) {
            for (int i = 0; i < userData.characterDataList.Count; i++) {
                if (userData.characterDataList[i].unitID == unitID) {
                    return userData.characterDataList[i];
                }
            }
        } else {
            for (int i = 0; i < opponentUserData.characterDataList.Count; i++) {
                if (opponentUserData.characterDataList[i].unitID == unitID) {
                    return opponentUserData.characterDataList[i];
                }
            }
        }
        return null;
    }

    public CharacterData GetOpponentCharacterData(UnitID unitID) {
        for (int i = 0; i < opponentUserData.characterDataList.Count; i++) {
            if (opponentUserData.characterDataList[i].unitID == unitID) {
                return opponentUserData.characterDataList[i];
            }
        }
        return null;
    }

    public CharacterData GetSelectedCharacterData() {
        int slotIndex = SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex();
        if (userData.characterSlot[slotIndex] == null) return null;
        return GetCharacterData(userData.characterSlot[slotIndex].allocatedUnitID, true);
    }

    public List<CharacterData> GetCharacterDataList() {
        return userData.characterDataList;
    }

    /// <summary>
    /// Picks one stat: Mage uses SpellPower; otherwise a Tanker uses MaxHP and every other unit
    /// uses Attack. A Tanker's bonusAttackPower counts double, toward max HP. Example: a Tanker at
    /// stored MaxHP level 0 gets level 1, so 30 + 2 × bonus. Reads ally data only.
    /// </summary>
    public void SetUnitAttackData(Unit unit) {
        UnitClass uc = UnitManager.GetUnitClass(unit);
        UpgradeType ut;
        if (uc == UnitClass.Mage) ut = UpgradeType.SpellPower;
        else if (unit.unitType == UnitType.Tanker) ut = UpgradeType.MaxHP;
        else ut = UpgradeType.Attack;

        int level = GetUpgradeLevel(unit.unitID, ut) + 1;

        if (unit.unitType == UnitType.Tanker) {
            unit.SetMaxHPEx((GetLevelValue(ut, level) + GetCharacterData(unit.unitID).bonusAttackPower * 2));
        } else {
            unit.SetAttack((GetLevelValue(ut, level) + GetCharacterData(unit.unitID).bonusAttackPower));
        }
    }

    /// <summary>
    /// Links the unit and resets its cooldowns, then applies attack, max HP, critical, evade, regen
    /// and one class stat. Stored level 0 maps to formula level 1 throughout.
    /// </summary>
    public void SetUnitData(Unit unit, bool isAlly = true) {
        SetAllocatedUnit(unit, isAlly);
        GetCharacterData(unit.unitID, isAlly).ResetSkillCooltime();

        int level = 0;
        UnitClass uc = UnitManager.GetUnitClass(unit);
        UpgradeType ut;
        if (uc == UnitClass.Mage) ut = UpgradeType.SpellPower;
        else ut = UpgradeType.Attack;
        level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;

        // A Tanker gets no bonusAttackPower on attack; the bonus goes to max HP below at double
        // weight.
        if (unit.unitType == UnitType.Tanker) unit.SetAttack(GetLevelValue(ut, level));
        else unit.SetAttack(GetLevelValue(ut, level) + GetCharacterData(unit.unitID, isAlly).bonusAttackPower);

        ut = UpgradeType.MaxHP;
        level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
        // Example: a Tanker at stored MaxHP level 3 uses level 4, so ceil(30 × 8) = 240, plus 2 ×
        // bonus.
        if (unit.unitType == UnitType.Tanker) unit.AddMaxHP((GetLevelValue(ut, level) + GetCharacterData(unit.unitID, isAlly).bonusAttackPower * 2));
        else unit.AddMaxHP((GetLevelValue(ut, level)));

        ut = UpgradeType.Critical;
        level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
        unit.SetCriticalRate(GetLevelValueFloat(ut, level));

        ut = UpgradeType.Evade;
        level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
        unit.evadeRate = GetLevelValueFloat(ut, level);

        ut = UpgradeType.HPRegen;
        level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
        unit.hpRegen = GetLevelValue(ut, level);

        // Exactly one class stat: Melee gets defence, Range gets haste, and every other class,
        // Mage included, gets a cooldown rate.
        if (uc == UnitClass.Melee) {
            ut = UpgradeType.Defence;
            level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
            unit.SetDefence(GetLevelValue(ut, level));
            
        } else if (uc == UnitClass.Range) {
            ut = UpgradeType.Haste;
            level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
            // Haste is a percent taken off a base of 3. Level 1 gives 0.3, so 3 − 0.009 = 2.991.
            unit.attackSpeed = 3f - ((3f * GetLevelValueFloat(ut, level)) * 0.01f);
            
        } else {
            ut = UpgradeType.Cooltime;
            level = GetUpgradeLevel(unit.unitID, ut, isAlly) + 1;
            // Level 1 gives 0.3 percent, so the multiplier is 0.997.
            unit.coolTimeRate = 1f - ((GetLevelValueFloat(ut, level)) * 0.01f);
        }
    }

    /// <summary>
    /// Counts the filled slots among the first MAX_CHARACTER_SLOT. It expects every slot entry to
    /// be non-null.
    /// </summary>
    public int GetToSpawnAllyCount() {
        int cnt = 0;
        for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
            if (userData.characterSlot[i].allocatedUnitID != UnitID.Empty) {
                cnt++;
            }
        }
        return cnt;
    }

    public int GetToSpawnOpponentCount() {
        int cnt = 0;
        for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
            if (opponentUserData.characterSlot[i].allocatedUnitID != UnitID.Empty) {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Steps up with the stage: stage 9 gives 2, stage 15 gives 3, and stage 150 or above gives 8.
    /// </summary>
    public int GetToSpawnEnemyCount() {
        if (SingletonMono<GameManager>.Instance.stage < 10)       return 2;
        else if (SingletonMono<GameManager>.Instance.stage < 20)  return 3;
        else if (SingletonMono<GameManager>.Instance.stage < 40)  return 4;
        else if (SingletonMono<GameManager>.Instance.stage < 70)  return 5;
        else if (SingletonMono<GameManager>.Instance.stage < 100) return 6;
        else if (SingletonMono<GameManager>.Instance.stage < 150) return 7;
        
        return 8;
    }

    public static int GetRestartCount() {
        return restartCount;
    }

    public bool IsAutoRestart() {
        return autoRestart;
    }

    public bool IsAutoRevive() {
        return autoRevive;
    }

    /// <summary>
    /// Each toggle saves at once. Turning one flag on turns the other off, but both may be off.
    /// </summary>
    public void SetAutoRestart() {
        autoRestart = !autoRestart;
        if (autoRestart) autoRevive = false;
        SaveToPrefs();
    }

    public void SetAutoRevive() {
        autoRevive = !autoRevive;
        if (autoRevive) autoRestart = false;
        SaveToPrefs();
    }

    public static int GetNeedToRestartHeart() {
        return needToRestartHeart;
    }

    /// <summary>
    /// Stage 1 costs 20 and stage 5 costs 20 + 4 × 5 = 40.
    /// </summary>
    public static int GetNeedToReviveJewel() {
        return needToReviveJewel + ((SingletonMono<GameManager>.Instance.stage - 1) * 5);
    }

    public int GetMaxHeartCount() {
        return Global.MAX_HEART;
    }

    /// <summary>
    /// The UI asset text is refreshed after every change here and in ConsumeAsset.
    /// </summary>
    public void IncreaseAsset(AssetType at, int amount) {
        userData.IncreaseAsset(at, amount);
        SingletonMono<UIManager>.Instance.UpdateAssetText();
    }

    public void ConsumeAsset(AssetType at, int amount) {
        userData.ConsumeAsset(at, amount);
        SingletonMono<UIManager>.Instance.UpdateAssetText();
    }

    public bool IsConsumeableAsset(AssetType at, int amount) {
        return userData.IsConsumeableAsset(at, amount);
    }

    public int GetAsset(AssetType at) {
        return userData.GetAsset(at);;
    }
    
    /// <summary>
    /// Integer stat curves for level 1 and up. Attack or SpellPower gives 4 at level 1 and 8 at
    /// level 2; MaxHP gives 240 at level 4; Defence gives 2 and HPRegen gives 3 at level 1. Any
    /// other type gives 0.
    /// </summary>
    public static int GetLevelValue(UpgradeType ut, int level) {
        int value = 0; 
        if (ut == UpgradeType.Attack || ut == UpgradeType.SpellPower) value = 2 + Mathf.FloorToInt(2f * Mathf.Pow(level, 1.7f));
        else if (ut == UpgradeType.MaxHP)      value = (Mathf.CeilToInt(30f * Mathf.Pow(level, 1.5f)));
        else if (ut == UpgradeType.Defence)    value = Mathf.CeilToInt(2f * Mathf.Pow(level, 1.7f));
        else if (ut == UpgradeType.HPRegen)    value = (Mathf.FloorToInt(3f * Mathf.Pow(level, 1.4f)));
        return value;
    }

    /// <summary>
    /// Evade and Critical give 0.1 at level 1; Haste and Cooltime give 0.3. Any other type gives 0.
    /// </summary>
    public static float GetLevelValueFloat(UpgradeType ut, int level) {
        float value = 0f;
        if (ut == UpgradeType.Evade)       value = 0.1f * Mathf.Pow(level, 1.3f);
        else if (ut == UpgradeType.Critical)    value = 0.1f * Mathf.Pow(level, 1.3f);
        else if (ut == UpgradeType.Haste)       value = 0.3f * Mathf.Pow(level, 1.3f);
        else if (ut == UpgradeType.Cooltime)    value = 0.3f * Mathf.Pow(level, 1.3f);
        return value;
    }

    /// <summary>
    /// ceil((stage+1)/500) gives 1 up to stage 499, 2 from stage 500, and 3 from stage 1000.
    /// </summary>
    public static int GetBonusBattlePower(int stage) {
        return Mathf.CeilToInt( (stage + 1) / 500f);
    }

    /// <summary>
    /// Random.Range with ints excludes its maximum. Stage 90 draws from 0 to 2, which clamps to 1
    /// or 2. Up to stage 30 the result is always 1.
    /// </summary>
    public static int GetBonusJewel(int stage) {
        int val = (UnityEngine.Random.Range(0, Mathf.CeilToInt(stage / 30f)));
        return Mathf.Clamp(val, 1, jewelPerHeart);
    }

    /// <summary>
    /// Any type not listed keeps 100.
    /// </summary>
    public static float GetMaxValue(UpgradeType ut) {        
        float value = 100f;
        switch (ut) {
        case UpgradeType.Attack:         value = 100f; break;
        case UpgradeType.SpellPower:     value = 100f; break;
        case UpgradeType.MaxHP:          value = 100f; break;
        case UpgradeType.Defence:        value = 100f; break;
        case UpgradeType.Evade:          value = 80f; break;
        case UpgradeType.HPRegen:        value = 100f; break;
        case UpgradeType.Critical:       value = 80f; break;
        case UpgradeType.Haste:          value = 80f; break;
        case UpgradeType.Cooltime:       value = 80f; break;
        }
        return value;
    }

    /// <summary>
    /// Attack, Defence, MaxHP and SpellPower cost 50 per level; the rest cost 100. Level 3 Attack
    /// costs 150 and level 3 Evade costs 300.
    /// </summary>
    public static int GetNeedAssetAmount(UpgradeType ut, int level) {
        int amount = 0;
        if (ut == UpgradeType.Attack || ut == UpgradeType.Defence || ut == UpgradeType.MaxHP || ut == UpgradeType.SpellPower) 
            amount = level * 50;
        else amount = level * 100;
        return amount;
    }

    /// <summary>
    /// Gold rounds up to whole jewels: 25 gold needs 3. Any other asset multiplies by
    /// jewelPerHeart, so 2 yields 200.
    /// </summary>
    public static int GetJewelAmountByAsset(AssetType at, int amount) {
        if (at == AssetType.Gold) {
            return Mathf.CeilToInt((float)amount / goldPerJewel);
        } else {
            return amount * jewelPerHeart;
        }
    }

    /// <summary>
    /// Passing currentSlot false always gives null.
    /// </summary>
    public SlotData GetCharacterSlotData(int index, bool currentSlot = true) {
        if (currentSlot) return userData.characterSlot[index];
        else             return null;
    }

    public SlotData GetOpponentSlotData(int index, bool currentSlot = true) {
        if (currentSlot) return opponentUserData.characterSlot[index];
        else             return null;
    }

    public SkillDataInfo GetSkillDataInfo(Unit unit, SkillType skill, bool isAlly = true) {
        if (isAlly) {
            return GetCharacterData(unit.unitID, true).GetSkillDataInfo(skill);
        } else {
            return GetOpponentCharacterData(unit.unitID).GetSkillDataInfo(skill);
        }
    }

    public string GetUserID() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// GPGSManager.GetID gives "NotLogin" when signed out; on desktop the result is replaced by an
    /// empty string.
    /// </summary>
    public string GetUserGID() {
        string gid = GPGSManager.Instance.GetID();
        if (SystemInfo.deviceType == DeviceType.Desktop) gid = string.Empty;
        return gid;
    }

    /// <summary>
    /// A fixed default image is used when GPGSManager returns an empty URL, which it does when not
    /// signed in.
    /// </summary>
    public string GetUserPortrait() {
        string portrait = GPGSManager.Instance.GetImageURL();
        if (portrait == string.Empty) portrait = "http://images.example/default_portrait.png";
        return portrait;
    }

    /// <summary>
    /// Desktop always gets a fixed name; elsewhere the name is empty when not signed in.
    /// </summary>
    public string GetUserName() { 
        string name = GPGSManager.Instance.GetName();
        if (SystemInfo.deviceType == DeviceType.Desktop) name = "hello";
        return name;
    }

    public int GetSlotUnitCount() {
        int cnt = 0;
        for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
            if (DataManager.Instance.GetCharacterSlotData(i).allocatedUnitID != UnitID.Empty)
                cnt++;
        }
        return cnt;
    }

    /// <summary>
    /// Minimum units: PVP5 needs 4 and PVP8 needs 6; any other type needs 0. For the same other
    /// types, the maximum below is 3 and the win reward is 3 jewels.
    /// </summary>
    public int GetNeedPvPUnitCount(PvPType pvpType) {
        if (pvpType == PvPType.PVP5) return 4;
        else if (pvpType == PvPType.PVP8) return 6;
        return 0;
    }

    public int GetMaxPvPUnitCount(PvPType pvpType) {
        if (pvpType == PvPType.PVP5) return 5;
        else if (pvpType == PvPType.PVP8) return 8;
        return 3;
    }

    public int GetJewelForPvPWin(PvPType pvpType) {
        if (pvpType == PvPType.PVP5) return 8;
        else if (pvpType == PvPType.PVP8) return 20;
        return 3;
    }

    /// <summary>
    /// Null slots are skipped. Returns 0 both when slot 0 is filled and when none is;
    /// CheckAllSlotEmpty tells these two apart.
    /// </summary>
    public int GetNonEmptySlotIndex() {
        for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
            if (DataManager.Instance.GetCharacterSlotData(i) == null) continue;
            if (DataManager.Instance.GetCharacterSlotData(i).allocatedUnitID != UnitID.Empty) return i;
        }
        return 0;
    }

    /// <summary>
    /// Also returns true when every slot entry is null.
    /// </summary>
    public bool CheckAllSlotEmpty() {
        for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {        
            if (DataManager.Instance.GetCharacterSlotData(i) == null) continue;
            if (DataManager.Instance.GetCharacterSlotData(i).allocatedUnitID != UnitID.Empty) return false;
        }
        return true;
    }
}
