using UnityEngine;
using Xunit;

/// <summary>
/// PvP through the PvP panel's buttons against another user of the same server.
/// </summary>
public class PvPTests : GameRun {
	const string panel = "UI Root/Panels/PvP/";
	static GameManager Game { get { return SingletonMono<GameManager>.Instance; } }

	// The game started by device up to its main scene; a new process has no system popup open.
	void Play(string device = "device-1") {
		Start(SystemLanguage.English, device);
		Assert.True(ReachMainScene());
	}

	// Another user: started once with its archer's attack at level and quit, which saves its team and powers on the server.
	void SaveUser(string device, int attackLevel) {
		Play(device);
		Singleton<DataManager>.Instance.userData.characterDataList[0].UpgradeLevel[(int)UpgradeType.Attack] = attackLevel;
		Game.GameQuit();
		Assert.True(EngineHost.RunUntil(() => EngineHost.quitRequested, 5));
	}

	// The player on the PvP panel, its last PvP minutesAgo back and its archer's attack at level.
	static UserData Player(int minutesAgo = 10, int attackLevel = 3) {
		UserData user = Singleton<DataManager>.Instance.userData;
		user.lastPvPDate = System.DateTime.Now.AddMinutes(-minutesAgo).ToString("yyyy-MM-dd HH:mm:ss");
		user.characterDataList[0].UpgradeLevel[(int)UpgradeType.Attack] = attackLevel;
		Click("UI Root/Tabs/PvP");
		return user;
	}

	static bool ButtonsEnabled() {
		return SingletonMono<UIManager>.Instance.pvpItems.TrueForAll(item => item.button.isEnabled);
	}

	static Unit[] Enemies() {
		return System.Array.FindAll(SingletonMono<UnitManager>.Instance.GetComponentsInChildren<Unit>(), u => u.unitTeam == UnitTeam.Enemy);
	}

	[Fact]
	public void AnOpponentFoundOnTheServerIsFoughtAndTheWinPaidAndRecorded() {
		StartServer();
		SaveUser("device-2", 3);
		SaveUser("device-3", 0);
		Play();
		UserData user = Player(10, 6);
		int jewel = user.jewel;

		Click(panel + "PVP3");
		Assert.False(ButtonsEnabled());
		Assert.True(EngineHost.RunUntil(() => Shown("UI Root/PvP/Popup/OpponentName"), 5));
		Assert.Equal("hello", Text("UI Root/PvP/Popup/OpponentName"));
		// The user closest to the team's power now, not to its power when loaded.
		Assert.Equal("device-2", Singleton<DataManager>.Instance.opponentUserData.userID);
		Assert.True(EngineHost.RunUntil(() => Shown("UI Root/PvP/Popup2"), 10));
		Assert.Equal("5", GameObject.Find("UI Root/PvP/Popup2/Count").GetComponent<tk2dTextMesh>().text);

		// The battle: the player's archer against the opponent's.
		Assert.True(EngineHost.RunUntil(() => !Shown("UI Root/PvP"), 10));
		Assert.True(Game.isPvPMode);
		Assert.False(Game.IsPauseBattle());
		Unit[] enemies = Enemies();
		Assert.Single(enemies);
		Assert.Equal(UnitID.ARCHER, enemies[0].unitID);

		Assert.True(EngineHost.RunUntil(() => Shown("UI Root/PvP/Popup3"), 60));
		Assert.Equal("PvP Win!", GameObject.Find("UI Root/PvP/Popup3/Title").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(jewel + 3, user.jewel);
		EngineHost.Frame(0.05f);
		Assert.StartsWith("Record: 1/0", Text("UI Root/PvPInfo/Label"));

		// Back to the stage.
		Assert.True(EngineHost.RunUntil(() => !Game.isPvPMode && !Game.IsPauseBattle(), 10));
		EngineHost.Frame(0.05f);
		Assert.True(ButtonsEnabled());
		Assert.Equal("Search", Text(panel + "PVP3/Label"));
		Assert.True(Shown("UI Root/Stage"));
		Assert.Equal(Singleton<DataManager>.Instance.GetToSpawnEnemyCount(), Enemies().Length);
	}

	[Theory]
	[InlineData(PvPType.PVP3, 0, 3, "You can PvP after")]
	[InlineData(PvPType.PVP3, 10, 0, "Not enough battle power.")]
	[InlineData(PvPType.PVP5, 10, 3, "Require 4 or more units.")]
	[InlineData(PvPType.PVP8, 10, 3, "Require 6 or more units.")]
	public void ARefusedSearchSaysWhyAndEnablesTheButtonsAgain(PvPType pvpType, int minutesAgo, int attackLevel, string reason) {
		StartServer();
		Play();
		Player(minutesAgo, attackLevel);

		Click(panel + pvpType);
		Assert.True(Shown("UI Root/Popup/PopupConfirm"));
		Assert.Contains(reason, Text("UI Root/Popup/PopupConfirm/Popup/Content"));
		Assert.True(ButtonsEnabled());
		Assert.False(Game.searchingOpponent);
		EngineHost.RunFor(3f);
		Assert.False(Game.isPvPMode);
	}

	[Fact]
	public void NoOpponentOnTheServerSaysSoAndEnablesTheButtonsAgain() {
		StartServer();
		Play();
		Player();

		Click(panel + "PVP3");
		Assert.True(EngineHost.RunUntil(() => Shown("UI Root/Popup/PopupConfirm"), 5));
		Assert.Equal("We couldn't find a suitable opponent.", Text("UI Root/Popup/PopupConfirm/Popup/Content"));
		Assert.True(ButtonsEnabled());
		Assert.Equal("Search", Text(panel + "PVP3/Label"));
		Assert.False(Game.searchingOpponent);
		// The button no longer listens, so the next search's answer reaches it once.
		Assert.Null(typeof(WWWManager).GetField("opponentFoundEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
		Click("UI Root/Popup/PopupConfirm/Popup/Confirm");
		Assert.True(EngineHost.RunUntil(() => !Game.IsPauseBattle(), 2));
		Assert.False(Game.isPvPMode);
	}
}
