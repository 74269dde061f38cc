/// <summary>
/// Shared vocabulary for the rest of the program: enums naming items, units, skills, prefabs,
/// popups and layers, delegate signatures for callbacks, and a static class of string identifiers.
/// Most enums number their members implicitly from zero. Reordering or inserting a member therefore
/// shifts every later number and changes any value stored as an integer. Several enums reuse names
/// found in other enums under different numbers, so converting between them must go by name, not by
/// cast.
/// </summary>
[System.Serializable]
public class ArrayIndexes {
    /// <summary>
    /// Wrapping the array in a serializable class lets it be stored as a field of an object rather
    /// than as a bare array.
    /// </summary>
    public int[] indexes;
}

public enum AssetType{
	Gold,
	Jewel,
	Heart
};

/// <summary>
/// PvPRanking3, PvPRanking5 and PvPRanking8 are 3, 4 and 5 here, while PvPType's PVP3, PVP5 and
/// PVP8 are 0, 1 and 2, so a direct cast between the two enums lands on the wrong member.
/// </summary>
public enum BoardType {
    StageClear1,
    StageClear2,
    BattlePower,
    PvPRanking3,
    PvPRanking5,
    PvPRanking8,
};

public enum BulletType {
	Direct,
	FlyToGoal,
	FlyToDirection
};

public delegate void CloseEventHandler();

public enum CombatTextType {
	Damage,
	Heal,
	Evade
};

public delegate void ConfirmEventHandler(bool confirm);

public enum ConfirmPopupType {
	GameExit,
	AllocateUnit,
	UnallocateUnit,
	NotEnoughRuby,
	PvPExit,
	NotEnoughUnitCount1,
	NotEnoughUnitCount2,
	NotEnoughBattlePower,
	NotEnoughBattleDelay,
	NotFoundOpponent,
	CantAllSlotEmpty,
	DailyQuest
};

public enum DictLangType {
	Korean,
	Japanese,
};

public enum DictStringType {
	PvPInfo,
	Restart,
	BuyNotEnoughGold,
	BuyNotEnoughHeart,
	DailyReward,
	PvPDelay
}

public enum EffectType {
	CFX3_ResurrectionLight_Circle
}

/// <summary>
/// None is 0, so an unassigned field of this type reads as None.
/// </summary>
public enum FactorValueType {
	None,
	Attack,
	Defence,
	HP,
	Critical,
	Unbeatable,
	Abnormal,
	DamageReduce
}

/// <summary>
/// Const values are copied into calling code at compile time, so a changed value takes effect only
/// where callers are rebuilt.
/// </summary>
public static class GPG {
    public const string achievement_10th_stage_clear    = "GPG_ACHIEVEMENT_10TH_STAGE_CLEAR_ID";
    public const string achievement_100th_stage_clear   = "GPG_ACHIEVEMENT_100TH_STAGE_CLEAR_ID";
    public const string achievement_6000th_stage_clear  = "GPG_ACHIEVEMENT_6000TH_STAGE_CLEAR_ID";
    public const string event_earn_heart                = "GPG_EVENT_EARN_HEART_ID";
    public const string event_consume_heart             = "GPG_EVENT_CONSUME_HEART_ID";
    public const string achievement_3000th_stage_clear  = "GPG_ACHIEVEMENT_3000TH_STAGE_CLEAR_ID";
    public const string achievement_4000th_stage_clear  = "GPG_ACHIEVEMENT_4000TH_STAGE_CLEAR_ID";
    public const string event_consume_jewel             = "GPG_EVENT_CONSUME_JEWEL_ID";
    public const string achievement_1000th_stage_clear  = "GPG_ACHIEVEMENT_1000TH_STAGE_CLEAR_ID";
    public const string event_earn_gold                 = "GPG_EVENT_EARN_GOLD_ID";
    public const string leaderboard_stage_clear_ranking = "GPG_LEADERBOARD_STAGE_CLEAR_RANKING_ID";
    public const string achievement_50th_stage_clear    = "GPG_ACHIEVEMENT_50TH_STAGE_CLEAR_ID";
    public const string achievement_2000th_stage_clear  = "GPG_ACHIEVEMENT_2000TH_STAGE_CLEAR_ID";
    public const string achievement_7000th_stage_clear  = "GPG_ACHIEVEMENT_7000TH_STAGE_CLEAR_ID";
    public const string leaderboard_pvp_ranking         = "GPG_LEADERBOARD_PVP_RANKING_ID";
    public const string event_consume_gold              = "GPG_EVENT_CONSUME_GOLD_ID";
    public const string event_earn_jewel                = "GPG_EVENT_EARN_JEWEL_ID";
    public const string achievement_first_stage_clear   = "GPG_ACHIEVEMENT_FIRST_STAGE_CLEAR_ID";
    public const string achievement_500th_stage_clear   = "GPG_ACHIEVEMENT_500TH_STAGE_CLEAR_ID";
    public const string achievement_5000th_stage_clear  = "GPG_ACHIEVEMENT_5000TH_STAGE_CLEAR_ID";
}

public enum GameMenu{
	Stat,
	Skill,
	Item,
    PvP,
    Store
}

/// <summary>
/// CFX3_LightBall_A is 7 here but 4 in SkillType, so prefab and skill names that match do so only
/// as strings.
/// </summary>
public enum GamePrefabType{
	Tile,
	Terrain,
	Unit,
	Bullet,
	CombatText,
	Healball1,
	CFX3_LightBall_A,
	CFX3_IceBall_A,
	ArcaneFlash2,
	AcidMainBall,
	GreenfireFlash,
	RainbowBall,
	FireballFlash,
	AcidBallBase,
	Trail1,
	Effect,
    UI,
}

/// <summary>
/// The optional parameters let a caller report success with just the flag; a failure given no type
/// is reported as ConnectError with an empty description.
/// </summary>
public delegate void GetServerInfoEventHandler(bool isOk, SystemPopupType pt = SystemPopupType.ConnectError, string description = "");

public delegate void GetVersionEventHandler(string version);

public enum HPAffectType{
	Damage,
	Heal,
	Regen,
}

public enum ItemType {
	HPMinorPortion,
	HPMajorPortion,
	HPSuperMinorPortion,
	HPSuperMajorPortion,
	AttackPortion,
	HastePortion,
	StaminaPortion,
	DefencePortion,
	ResurrectionScroll,
    /// <summary>
    /// END equals 9, the count of members before it, so it can bound a loop over every item without
    /// being an item itself.
    /// </summary>
    END
}

/// <summary>
/// Values are layer numbers, not bit masks; the mask for one layer is 1 shifted left by its value,
/// so Popup gives 256. Numbers 3, 6 and 7 have no member.
/// </summary>
public enum LayerType {
	Default = 0, //0번
	TransparentFX = 1, //1번
	IgnoreRaycast = 2, //2번
	Water = 4, //4번
    UI = 5, //5번
    Popup = 8, //8번
    SystemPopup = 9, // 9번
}

public delegate void LoadCompleteEventHandler();

public delegate void LoadImageEventHandler();

public delegate void LongTouchEventHandler(UnityEngine.Vector2 touchPos);

public enum MPAffectType{
	Use,
	Recovery,
}

public delegate void OpponentFoundEventHandler(UserData userData);

public enum PopupAnimationType{
	Open,
	Close,
}

public enum PopupType {
    Purchase1,
	Purchase2,
	Purchase3,
	GameOver,
	Menu
}

public enum PvPType{
	PVP3,
	PVP5,
	PVP8,
}

public delegate void ReadySkillEventHandler();

public enum SaveDataType{
	IncreaseAsset,
	ConsumeAsset,
	StageChange,
}

/// <summary>
/// None is 0, so an unassigned SkillType field reads as None.
/// </summary>
public enum SkillType {
	None,
	FireBreath,
	Virtical17,
	HelixHealing,
	CFX3_LightBall_A,
	Fire30,
	Fire31,
	Trail1,
	CFX3_IceBall_A,
	IceExplosion,
	GreenFireExplosion,
	RainbowExplosion,
	FireballExplosion,
	BloodEffect1Flash,
    ArcaneFlash,
    ArcaneFlash2,
    AcidMainBall,
    ArcaneFlashExplosion,
    LightningBolt,
    HolyDefenseBase,
    Flare26,
    FireRain,
    Multishot,
    HeailngRitual,
    HitEffect4Flash,
    LightningExplosion,
    FireExplosion,
    ExplosionArrow,
    HolyFlash,
    VisionBuff,
    HitEffect2Flash,
    DieEffect,
    DieEffect2,
    ShieldSphere,
    GroundImpact,
    BlackHole,
    Blind,
    DeathExplosion,
    LightningFlash,
    LightningFlashExplosion,
    BigFireBall,
    BigFireBallExplosion
}

public enum SkillValueType{
	Damage,
	Heal,
	Buff,
	Debuff,
}

public enum StateType {
	SE,
	SE1,
	SE2
}

public enum SystemPopupType{
	HaveToDownload,
	ShallYouDownload,
	ServerDown,
	ConnectError,
}

/// <summary>
/// Each value is a distinct power of two, so values can be combined bitwise: Ally | Enemy gives 3,
/// which no member names. UnitTeam.Ally is 0 while Ally here is 1, so the two enums cannot be cast
/// into each other.
/// </summary>
public enum UnitAttribute {
	None = 0,
	Ally = 1,
	Enemy = 2,
	NPC = 4,
}

public enum UnitClass {
	Melee,
	Range,
	Mage
}

/// <summary>
/// NONE is an alias of Empty, both 0, so ToString on 0 may return either name. ARCHER starts at 1
/// and Warrior ends at 21.
/// </summary>
public enum UnitID {
	Empty = 0,
	NONE = Empty,
	ARCHER,
	Armageddon,
	Avenger,
	Blademaster,
	Burner,
	Captain,
	Champion,
	CLASHER,
	Enforcer,
	Fighter,
	Fire,
	Flameheart,
	Flare,
	GLIDER,
	Hurricane,
	Inferno,
	Sky,
	Steelclad,
	Thunderer,
	Thunderguard,
	Warrior
}

public enum UnitTeam {
	Ally,
	Enemy
}

public enum UnitType {
	Dealer,
	DrakeMeleeDealer,
	Tanker,
	DefaultMageDealer,
	DarkMageDealer,
	Buffer,
	Healer,
	Monster
}

/// <summary>
/// The order follows DataManager.GetMaxValue; the values index CharacterData.UpgradeLevel.
/// </summary>
public enum UpgradeType {
	/// <summary>
	/// Attack is 0 and Cooltime is 8, so an array indexed by these values needs nine slots.
	/// </summary>
	Attack,
	SpellPower,
	MaxHP,
	Defence,
	Evade,
	HPRegen,
	Critical,
	Haste,
	Cooltime
}

public enum VersionCompareResultType {
	Ok,
	ShallYouDownload,
	HaveToDownload,
	Error
}
