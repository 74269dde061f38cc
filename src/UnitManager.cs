using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the battle: the units in the player's slots against the stage's enemies, or against the
/// PvP opponent's units. Cleared enemies bring the next stage, a fallen team the game over.
/// </summary>
public class UnitManager : SingletonMono<UnitManager> {
	#region Variables
	const float nextStageDelay = 2f;

	List<Unit> allyList = new List<Unit>();
	List<Unit> enemyList = new List<Unit>();
	bool isBattle = false;
	// Counts down while the next stage's enemies are on their way.
	float nextStageTime = 0f;
	#endregion

	#region MonoBehaviour functions
	void Update() {
		float deltaTime = GameManager.GetDeltaTime();
		if (!isBattle || deltaTime == 0f)
			return;

		if (nextStageTime > 0f) {
			nextStageTime -= deltaTime;
			if (nextStageTime <= 0f)
				CreateEnemies();
		} else if (IsAllDie(allyList)) {
			isBattle = false;
			if (SingletonMono<GameManager>.Instance.isPvPMode)
				SingletonMono<GameManager>.Instance.PvPOver(UnitTeam.Enemy);
			else
				SingletonMono<GameManager>.Instance.GameOver();
		} else if (IsAllDie(enemyList)) {
			if (SingletonMono<GameManager>.Instance.isPvPMode) {
				isBattle = false;
				SingletonMono<GameManager>.Instance.PvPOver(UnitTeam.Ally);
			} else {
				nextStageTime = nextStageDelay;
				SingletonMono<GameManager>.Instance.ClearStage();
			}
		}
	}
	#endregion

	#region Battle
	public void Init() {
		SingletonMono<GameManager>.Instance.isGameOver = false;
		DoRestart();
	}

	/// <summary>
	/// Starts the stage battle again: the slotted units, at full strength, against the stage's
	/// enemies.
	/// </summary>
	public void DoRestart() {
		Clear();
		CreateAllies(Global.MAX_CHARACTER_SLOT);
		CreateEnemies();
		isBattle = true;
	}

	/// <summary>
	/// The player's slotted units against the opponent's, up to the count of the PvP type.
	/// </summary>
	public void InitPvP() {
		Clear();
		int maxCount = Singleton<DataManager>.Instance.GetMaxPvPUnitCount(SingletonMono<GameManager>.Instance.pvpType);
		CreateAllies(maxCount);
		for (int i = 0; i < Global.MAX_CHARACTER_SLOT && enemyList.Count < maxCount; i++) {
			UnitID unitID = Singleton<DataManager>.Instance.GetOpponentSlotData(i).allocatedUnitID;
			if (unitID != UnitID.Empty)
				CreateUnit(unitID, UnitAttribute.Enemy, Singleton<DataManager>.Instance.GetOpponentCharacterData(unitID).unitType);
		}
		isBattle = true;
	}

	public void StopStageBattle() {
		isBattle = false;
	}

	public void Clear() {
		isBattle = false;
		nextStageTime = 0f;
		DestroyUnits(allyList);
		DestroyUnits(enemyList);
		SingletonMono<CombatTextManager>.Instance.Clear();
	}

	void CreateAllies(int maxCount) {
		for (int i = 0; i < Global.MAX_CHARACTER_SLOT && allyList.Count < maxCount; i++) {
			UnitID unitID = Singleton<DataManager>.Instance.GetCharacterSlotData(i).allocatedUnitID;
			if (unitID != UnitID.Empty)
				CreateUnit(unitID, UnitAttribute.Ally, Singleton<DataManager>.Instance.GetCharacterData(unitID).unitType);
		}
	}

	/// <summary>
	/// The stage's enemies, of any unit class, replace the fallen ones.
	/// </summary>
	void CreateEnemies() {
		DestroyUnits(enemyList);
		int count = Singleton<DataManager>.Instance.GetToSpawnEnemyCount();
		for (int i = 0; i < count; i++)
			CreateUnit((UnitID)Random.Range((int)UnitID.ARCHER, (int)UnitID.Warrior + 1), UnitAttribute.Enemy, UnitType.Monster);
	}

	// Units leave the battle at once, so ones gone till the frame's end don't fight the new ones.
	void DestroyUnits(List<Unit> units) {
		for (int i = 0; i < units.Count; i++) {
			units[i].gameObject.SetActive(false);
			Destroy(units[i].gameObject);
		}
		units.Clear();
	}

	bool IsAllDie(List<Unit> units) {
		return units.TrueForAll(unit => unit.IsDie());
	}
	#endregion

	#region Units
	/// <summary>
	/// Makes a unit of the class named after unitID. An ally gets the player's stats, a PvP enemy
	/// the opponent's, a stage enemy the stage's.
	/// </summary>
	public Unit CreateUnit(UnitID unitID, UnitAttribute unitAttribute, UnitType unitType) {
		GameObject go = Util.CreateGameObject(GamePrefabType.Unit);
		go.name = unitID.ToString();
		go.transform.parent = transform;

		Unit unit = go.AddComponent(System.Type.GetType(unitID.ToString(), true, true)) as Unit;
		unit.unitTeam = ((unitAttribute & UnitAttribute.Ally) != 0) ? UnitTeam.Ally : UnitTeam.Enemy;
		unit.unitType = unitType;
		unit.Init();

		if (unit.unitTeam == UnitTeam.Ally) {
			Singleton<DataManager>.Instance.SetUnitData(unit);
			allyList.Add(unit);
			SetPosition(unit, GetSlotIndex(unitID));
		} else {
			if (SingletonMono<GameManager>.Instance.isPvPMode)
				Singleton<DataManager>.Instance.SetUnitData(unit, false);
			else
				SetEnemyData(unit);
			enemyList.Add(unit);
			SetPosition(unit, enemyList.Count - 1);
		}
		return unit;
	}

	/// <summary>
	/// A stage enemy is a player's unit of level 1 + stage / 10 at half its attack, HP and
	/// defence.
	/// </summary>
	void SetEnemyData(Unit unit) {
		int level = 1 + SingletonMono<GameManager>.Instance.stage / 10;
		unit.SetAttack(DataManager.GetLevelValue(UpgradeType.Attack, level) / 2);
		unit.AddMaxHP(DataManager.GetLevelValue(UpgradeType.MaxHP, level) / 2);
		unit.SetDefence(DataManager.GetLevelValue(UpgradeType.Defence, level) / 2);
	}

	public void Reposition() {
		for (int i = 0; i < allyList.Count; i++)
			SetPosition(allyList[i], GetSlotIndex(allyList[i].unitID));
	}

	/// <summary>
	/// Allies stand on the left, enemies on the right, in columns of four.
	/// </summary>
	void SetPosition(Unit unit, int index) {
		float side = (unit.unitTeam == UnitTeam.Ally) ? -1f : 1f;
		unit.transform.position = new Vector2(side * (2f + (index / 4) * 1.5f), 1.5f - (index % 4));
	}

	int GetSlotIndex(UnitID unitID) {
		for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
			if (Singleton<DataManager>.Instance.GetCharacterSlotData(i).allocatedUnitID == unitID)
				return i;
		}
		return 0;
	}

	public Unit GetSelectedCharacter() {
		CharacterData characterData = Singleton<DataManager>.Instance.GetSelectedCharacterData();
		return (characterData != null) ? characterData.allocatedUnit : null;
	}

	public Unit GetNearestEnemy(Unit unit) {
		Unit nearest = null;
		foreach (Unit enemy in GetEnemies(unit)) {
			if (enemy.IsAlive() && (nearest == null || Util.SqrDistance(unit, enemy) < Util.SqrDistance(unit, nearest)))
				nearest = enemy;
		}
		return nearest;
	}

	/// <summary>
	/// The living units of unit's team, other than unit, within range of it.
	/// </summary>
	public List<Unit> GetInRangeSameTeamUnit(Unit unit, float range) {
		List<Unit> units = new List<Unit>();
		foreach (Unit other in (unit.unitTeam == UnitTeam.Ally) ? allyList : enemyList) {
			if (other != unit && other.IsAlive() && Util.SqrDistance(unit, other) < range * range)
				units.Add(other);
		}
		return units;
	}

	/// <summary>
	/// A living enemy of attacker within distance of the bullet, or null.
	/// </summary>
	public Unit GetInDistanceEnemy(Unit attacker, Bullet bullet, float distance) {
		foreach (Unit enemy in GetEnemies(attacker)) {
			if (enemy.IsAlive() && Util.SqrDistance(bullet, enemy) < distance * distance)
				return enemy;
		}
		return null;
	}

	List<Unit> GetEnemies(Unit unit) {
		return (unit.unitTeam == UnitTeam.Ally) ? enemyList : allyList;
	}

	public static UnitClass GetUnitClass(Unit unit) {
		return (unit is Range) ? UnitClass.Range : UnitClass.Melee;
	}

	/// <summary>
	/// The class in the player's (Ally) or the opponent's data; Melee for an empty slot.
	/// </summary>
	public UnitClass GetUnitClass(UnitID unitID, UnitTeam unitTeam) {
		CharacterData characterData = Singleton<DataManager>.Instance.GetCharacterData(unitID, unitTeam == UnitTeam.Ally);
		return (characterData != null) ? characterData.unitClass : UnitClass.Melee;
	}
	#endregion
}
