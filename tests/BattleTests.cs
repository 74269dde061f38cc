/*
 * Drives the game through EngineHost and reads results off the scene: the stage label, each unit's
 * HP bar scale and the last combat text. Most tests call BeginEmpty to get a paused battle with no
 * units, build fighters with Make and deal hits directly through Unit.OnBeHit. They then advance
 * game time so that buffs expire, effects vanish or stages change.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The stage battle that plays by itself, the rules it rests on, the frame time and
/// the effects that go by themselves.
/// </summary>
public class BattleTests : GameRun {
	static UnitManager Units { get { return SingletonMono<UnitManager>.Instance; } }
	static GameManager Game { get { return SingletonMono<GameManager>.Instance; } }

	static string Stage() {
		return GameObject.Find("UI Root/Stage").GetComponent<tk2dTextMesh>().text;
	}

	// The HP the unit's bar shows.
	static int Hp(Unit unit) {
		return Mathf.RoundToInt(unit.transform.Find("HPBar").localScale.x * unit.maxHp);
	}

	static Unit[] Team(UnitTeam team) {
		return System.Array.FindAll(Units.GetComponentsInChildren<Unit>(), u => u.unitTeam == team);
	}

	// A unit of a paused battle with the given HP, defence and evade, and no critical.
	static Unit Make(UnitAttribute side, int hp = 1000, int defence = 0, float evade = 0f) {
		// Every call makes the same Warrior of type DrakeMeleeDealer, so units differ only by side
		// and the stats set below.
		Unit unit = Units.CreateUnit(UnitID.Warrior, side, UnitType.DrakeMeleeDealer);
		unit.AddMaxHP(hp);
		unit.SetDefence(defence);
		unit.evadeRate = evade;
		unit.SetCriticalRate(0f);
		return unit;
	}

	[Fact]
	public void TheBattleClearsStagesByItself() {
		StartGame();
		UserData user = Singleton<DataManager>.Instance.userData;
		int jewel = user.jewel;
		// The stage clears count on from the player's entry on the board.
		Social.ReportScore(40, Global.leaderboard_stage_clear_ranking2, success => { });
		// Reaching stage 3 counts as two clears, so with the 40 reported above the log must show
		// Score:42, and the jewels must rise by 2.
		Assert.True(EngineHost.RunUntil(() => Stage() == "3", 120));
		Social.ShowAchievementsUI();
		Assert.Equal(3, user.currentStage);
		Assert.Equal(jewel + 2, user.jewel);
		Assert.Equal("+1", Text("UI Root/ClearBonus1/AttackPower"));
		Assert.Equal(1, user.characterDataList[0].bonusAttackPower);
		Assert.Contains("StageClear2, Score:42", log.ToString());
		Assert.Contains(GPG.achievement_first_stage_clear + ": 100%", log.ToString());

		// Every 30 s of battle the weather is drawn again.
		string[] weather = { "Field/Weather/Fog", "Field/Weather/Snow", "Field/Weather/FlyingEmber", "Field/Weather/FallingLeaves" };
		// 900 s spans thirty 30 s redraws, so one of the four weathers only has to show after some
		// draw.
		Assert.True(EngineHost.RunUntil(() => System.Array.Exists(weather, w => GameObject.Find(w).activeSelf), 900, 0.5f));
	}

	// A battle field with only the test's units, paused.
	void BeginEmpty() {
		StartGame();
		Game.SetPausePlayBattle(true);
		Units.Clear();
		EngineHost.Frame(0.05f);
	}

	static string LastCombatText() {
		CombatText[] texts = SingletonMono<CombatTextManager>.Instance.GetComponentsInChildren<CombatText>();
		return texts.Length == 0 ? null : texts[texts.Length - 1].GetComponent<tk2dTextMesh>().text;
	}

	/// <summary>
	/// Each row gives the target's defence and evade, the attacker's critical rate, an area-hit
	/// flag, one buff with its value, and the damage a hit of 100 must do. Defence 100 halves it to
	/// 50, evade 100 gives Miss unless the hit is an area hit, critical 100 doubles it to 200 and
	/// DamageReduce 30 leaves 70.
	/// </summary>
	[Theory]
	[InlineData(0, 0f, 0f, false, FactorValueType.None, 0f, 100)]
	[InlineData(100, 0f, 0f, false, FactorValueType.None, 0f, 50)]
	[InlineData(100, 0f, 0f, false, FactorValueType.Defence, 2f, 34)]
	[InlineData(0, 100f, 0f, false, FactorValueType.None, 0f, 0)]
	[InlineData(0, 100f, 0f, true, FactorValueType.None, 0f, 100)]
	[InlineData(0, 0f, 100f, false, FactorValueType.None, 0f, 200)]
	[InlineData(0, 0f, 50f, false, FactorValueType.Critical, 2f, 200)]
	[InlineData(0, 0f, 0f, false, FactorValueType.DamageReduce, 30f, 70)]
	[InlineData(0, 0f, 0f, false, FactorValueType.Unbeatable, 1f, 0)]
	public void AHitIsLoweredByDefenceEvadedDoubledByCriticalAndChangedByBuffs(int defence, float evade, float critical, bool areaHit, FactorValueType buff, float buffValue, int damage) {
		BeginEmpty();
		Unit attacker = Make(UnitAttribute.Ally);
		attacker.SetCriticalRate(critical);
		Unit target = Make(UnitAttribute.Enemy, 1000, defence, evade);
		if (buff == FactorValueType.Critical) attacker.SetBuff(buff, 10f, buffValue);
		else if (buff != FactorValueType.None) target.SetBuff(buff, 10f, buffValue);

		target.OnBeHit(attacker, 100, areaHit);
		Assert.Equal(1000 - damage, Hp(target));
		if (buff != FactorValueType.Unbeatable) Assert.Equal(damage == 0 ? "Miss" : damage.ToString(), LastCombatText());
	}

	[Fact]
	public void TheOwnTeamHealsUpToTheMaxAndAUnitDiesAtZero() {
		BeginEmpty();
		Unit healer = Make(UnitAttribute.Ally);
		Unit target = Make(UnitAttribute.Ally);
		Unit enemy = Make(UnitAttribute.Enemy);
		// The enemy's 300 leaves 700 and the healer's 200 lifts it to 900, while a further 500
		// stops at the 1000 maximum instead of reaching 1400.
		target.OnBeHit(enemy, 300, true);
		target.OnBeHit(healer, 200, false);
		Assert.Equal(900, Hp(target));
		Assert.Equal("+200", LastCombatText());
		target.OnBeHit(healer, 500, false);
		Assert.Equal(1000, Hp(target));

		target.OnBeHit(enemy, 5000, true);
		Assert.True(target.IsDie());
		Assert.Equal(0, Hp(target));
		Assert.NotNull(GameObject.Find("Field/Effects/DieEffect(Clone)"));
		target.OnBeHit(healer, 500, false);
		Assert.True(target.IsDie());
		Assert.Equal(0, Hp(target));
	}

	/// <summary>
	/// Stage 39 moves on to 40 with no event, while stage 40 moves on to 41 and must open the event
	/// popup.
	/// </summary>
	[Theory]
	[InlineData(39, false)]
	[InlineData(40, true)]
	public void ClearingTheEnemiesClearsTheStageAndEvery40thOpensTheEvent(int stage, bool eventOpens) {
		StartGame();
		Game.SetStage(stage);
		Unit ally = Team(UnitTeam.Ally)[0];
		foreach (Unit enemy in Team(UnitTeam.Enemy)) enemy.OnBeHit(ally, 100000, true);
		EngineHost.RunFor(0.5f);
		Assert.Equal((stage + 1).ToString(), Stage());
		Assert.Equal(eventOpens, GameObject.Find("UI Root/Popup/PopupEvent").activeSelf);
		if (eventOpens) Click("UI Root/Popup/PopupEvent/Popup/Close");

		// The next stage's enemies come after a pause.
		EngineHost.RunFor(3.5f);
		Assert.Equal(Singleton<DataManager>.Instance.GetToSpawnEnemyCount(), Team(UnitTeam.Enemy).Length);
		Assert.True(System.Array.TrueForAll(Team(UnitTeam.Enemy), e => e.IsAlive()));
	}

	[Fact]
	public void ABuffLastsItsTime() {
		BeginEmpty();
		Unit attacker = Make(UnitAttribute.Ally);
		Unit target = Make(UnitAttribute.Enemy);
		target.hpRegen = 0;
		attacker.transform.position = new Vector2(-50f, 0f);
		target.SetBuff(FactorValueType.Unbeatable, 1f, 1f);
		Game.SetPausePlayBattle(false);
		// At 0.8 s the 1 s Unbeatable buff still blocks the hit; 0.4 s later, 1.2 s in all, it has
		// run out and the 100 lands.
		EngineHost.RunFor(0.8f);
		target.OnBeHit(attacker, 100, true);
		Assert.Equal(1000, Hp(target));
		EngineHost.RunFor(0.4f);
		target.OnBeHit(attacker, 100, true);
		Assert.Equal(900, Hp(target));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AReadyAutoSkillIsCastAndCoolsDownAgain(bool autoCast) {
		StartGame();
		Unit archer = Team(UnitTeam.Ally)[0];
		SkillDataInfo skill = Singleton<DataManager>.Instance.GetCharacterData(archer.unitID).skillList[0];
		skill.level = 1;
		skill.autoCast = autoCast;
		// Waits up to the cooldown plus 1 s for the skill to be ready, then up to 5 s for it to be
		// used, which must happen only with autoCast.
		Assert.True(EngineHost.RunUntil(() => skill.CanUseSkill(), skill.GetCoolTime() + 1f));
		bool cast = EngineHost.RunUntil(() => !skill.CanUseSkill(), 5f);
		Assert.Equal(autoCast, cast);
		if (!autoCast) return;
		Assert.NotNull(GameObject.Find(skill.skillType + "(Clone)"));
		Assert.True(skill.GetRemainCoolTime() > skill.GetCoolTime() - 0.5f);
	}

	[Fact]
	public void TheFrameTimeIsDrawnAndADeathEffectGoesByItself() {
		BeginEmpty();
		EngineHost.RunFor(5f);
		// A 50 ms frame shows as 1000 / 50 = 20 fps, and that must be the only label drawn.
		Assert.Equal(new[] { "50.0 ms (20 fps)" }, GUI.labels);

		Unit unit = Make(UnitAttribute.Ally);
		unit.OnBeHit(Make(UnitAttribute.Enemy), 5000, true);
		// The death effect must still exist 3.5 s after the kill and be gone 1 s later.
		EngineHost.RunFor(3.5f);
		Assert.NotNull(GameObject.Find("Field/Effects/DieEffect(Clone)"));
		EngineHost.RunFor(1f);
		Assert.Null(GameObject.Find("Field/Effects/DieEffect(Clone)"));
	}
}
