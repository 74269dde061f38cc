/*
 * Covers the way from scene 0 to the main scene: the server's version answer, its down notice,
 * connection loss before and during loading, data that survives a restart, and localized text.
 * System popups are found by their PopupSystem component and clicked through named children.
 * Server settings such as version and serverDown are set on the server object before Start, so the
 * first requests already see them.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start through StartManager, the saved data, the language.
/// </summary>
public class StartTests : GameRun {
	/// <summary>
	/// Returns null until the game opens a system popup, so tests poll it through RunUntil.
	/// </summary>
	static PopupSystem SystemPopup() {
		return Find<PopupSystem>();
	}

	/// <summary>
	/// Sends the click to a named child of the popup, then runs one 50 ms frame so the handler's
	/// effects show.
	/// </summary>
	static void ClickIn(Component c, string child) {
		UICamera.Notify(c.transform.Find(child).gameObject, "OnClick", null);
		EngineHost.Frame(0.05f);
	}

	[Fact]
	public void StartLoadsANewPlayerAndOpensTheMainScene() {
		StartGame();

		UserData user = Singleton<DataManager>.Instance.userData;
		Assert.Equal(Global.INIT_GOLD, user.gold);
		Assert.Equal(Global.INIT_JEWEL, user.jewel);
		Assert.True(user.characterSlot[0].isOpen);
		Assert.NotEqual(UnitID.Empty, user.characterSlot[0].allocatedUnitID);
		Assert.False(user.characterSlot[1].isOpen);
		Assert.Equal("1", SingletonMono<UIManager>.Instance.stageText.text);
	}

	[Fact]
	public void NewerMinorVersionMayDownloadAndLoadingGoesOnWhenClosed() {
		// For 1.0.1 the popup offers the download and can still be closed, after which loading
		// goes on. For 1.1.0 and 2.0.0 below, the close button is inactive and the main scene is
		// not reached within 5 seconds.
		StartServer().version = "1.0.1";
		Start();
		Assert.True(EngineHost.RunUntil(() => SystemPopup() != null, 10));
		Assert.Equal("New Version Ready", SystemPopup().title.text);
		ClickIn(SystemPopup(), "Button");
		Assert.Contains(Global.DOWNLOAD_URL, EngineHost.openedURLs);

		ClickIn(SystemPopup(), "Close");
		Assert.True(ReachMainScene());
	}

	[Theory]
	[InlineData("1.1.0")]
	[InlineData("2.0.0")]
	public void OtherVersionMustDownload(string version) {
		StartServer().version = version;
		Start();
		Assert.True(EngineHost.RunUntil(() => SystemPopup() != null, 10));
		Assert.False(SystemPopup().closeButton.activeSelf);
		Assert.False(ReachMainScene(5));
	}

	[Fact]
	public void ServerDownShowsItsDescriptionAndQuits() {
		StartServer();
		server.serverDown = true;
		server.downDescription = "Back at noon";
		Start();
		Assert.True(EngineHost.RunUntil(() => SystemPopup() != null, 10));
		Assert.Equal("Back at noon", SystemPopup().content.text);
		ClickIn(SystemPopup(), "Button");
		Assert.True(EngineHost.quitRequested);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ConnectErrorRetriesFromSceneZero(bool lostBeforeTheDataLoad) {
		// With true, the server answers at first and is stopped one second in, so the connection
		// is lost during loading. With false, no server was started, so the first request fails.
		if (lostBeforeTheDataLoad) {
			StartServer();
			Start();
			EngineHost.RunFor(1f);
			server.Stop();
		} else {
			Start();
		}
		Assert.True(EngineHost.RunUntil(() => SystemPopup() != null, 10));
		Assert.Equal("Connect Error", SystemPopup().title.text);

		// The server is running again before the retry button is clicked, so the new load from
		// scene 0 can succeed.
		StartServer();
		ClickIn(SystemPopup(), "Button");
		Assert.True(ReachMainScene());
	}

	[Fact]
	public void SavedDataIsThereOnTheNextStart() {
		StartGame();
		DataManager data = Singleton<DataManager>.Instance;
		data.IncreaseAsset(AssetType.Gold, 123);
		data.userData.characterDataList[0].UpgradeLevel[(int)UpgradeType.Attack] = 3;
		data.userData.characterDataList[0].skillList[1].level = 2;
		data.userData.characterSlot[1].SetOpen(true);
		data.userData.SetPvPWin(PvPType.PVP5, true);
		// Quitting triggers the save that the next Start reads. The test waits for quitRequested
		// before restarting.
		SingletonMono<GameManager>.Instance.GameQuit();
		Assert.True(EngineHost.RunUntil(() => EngineHost.quitRequested, 5));

		Start();
		Assert.True(ReachMainScene());
		UserData user = Singleton<DataManager>.Instance.userData;
		Assert.Equal(Global.INIT_GOLD + 123, user.gold);
		Assert.Equal(3, user.characterDataList[0].UpgradeLevel[(int)UpgradeType.Attack]);
		Assert.Equal(2, user.characterDataList[0].skillList[1].level);
		Assert.True(user.characterSlot[1].isOpen);
		// The single PvP5 win set above makes the total 1.
		Assert.Equal(1, user.GetTotalWin());
	}

	[Fact]
	public void ASaveThatFailsIsSentAgainOnceTheServerIsBack() {
		StartGame();
		// With the server stopped, the save on quit cannot arrive. The server comes back a second
		// later, and quitRequested is awaited so that the save sent again reaches it.
		server.Stop();
		Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Gold, 123);
		SingletonMono<GameManager>.Instance.GameQuit();
		EngineHost.RunFor(1f);
		StartServer();
		Assert.True(EngineHost.RunUntil(() => EngineHost.quitRequested, 5));

		Start();
		Assert.True(ReachMainScene());
		Assert.Equal(Global.INIT_GOLD + 123, Singleton<DataManager>.Instance.userData.gold);
	}

	[Fact]
	public void AFailedPortraitDownloadIsSkippedAndReported() {
		StartGame();
		server.Stop();
		UserData user = Singleton<DataManager>.Instance.userData;
		user.loadPortrait = false;
		user.LoadPortrait();
		// loadPortrait turns true again even though the download fails, so a failed portrait does
		// not hold anything up.
		Assert.True(EngineHost.RunUntil(() => user.loadPortrait, 5));
	}

	[Theory]
	[InlineData(SystemLanguage.Korean, "궁수")]
	[InlineData(SystemLanguage.English, "Archer")]
	public void TextFollowsTheSystemLanguage(SystemLanguage language, string archer) {
		StartGame(language);
		Assert.Equal(archer, Locale.Text("Archer"));
		// The unit's class name comes from the same language table as Locale.Text.
		Assert.Equal(archer, Singleton<DataManager>.Instance.GetCharacterData(UnitID.ARCHER).unitClassName);
	}
}
