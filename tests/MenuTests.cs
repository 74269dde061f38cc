/*
 * Drives the daily reward popup, the spin wheel and the pause menu by clicking UI paths, with each
 * test starting a new player against a new server. Later starts go through Start without a new
 * server, so the player's data is reloaded from what was saved. StartAfter moves the saved last
 * login back before restarting, which is how a later day is reached.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily reward wheel, the menu.
/// </summary>
public class MenuTests : GameRun {
	const string menu = "UI Root/Popup/PopupMenu/Popup/";
	const string spin = "UI Root/Popup/PopupSpin/Popup/";

	// The player's saved last login put some days back, as if the game was last played then.
	void StartAfter(int daysBack, SystemLanguage language = SystemLanguage.English) {
		// The date goes into the live user data and is saved to the server, because the Start
		// below empties DataManager and the data is loaded again.
		User.lastLoginDate = DateTime.Now.AddDays(-daysBack).ToString("yyyy-MM-dd HH:mm:ss");
		User.SaveToServer();
		// A short run gives the save request time to reach the server before Start resets the
		// engine.
		EngineHost.RunFor(0.1f);
		Start(language);
		Assert.True(ReachMainScene());
		// Half a second gives any popups opened on entering the main scene time to appear before
		// the checks.
		EngineHost.RunFor(0.5f);
	}

	void StartNewPlayer(SystemLanguage language = SystemLanguage.English) {
		StartGame(language);
		EngineHost.RunFor(0.5f);
	}

	[Fact]
	public void TheFirstStartOfADayOpensTheWheelWhoseSpinPaysJewels() {
		StartNewPlayer();
		Assert.False(Shown("UI Root/Popup/PopupReward/Popup"));
		StartAfter(1);
		Assert.True(Shown("UI Root/Popup/PopupReward/Popup"));

		Click("UI Root/Popup/PopupReward/Popup/Button");
		EngineHost.RunFor(0.5f);
		Assert.False(Shown("UI Root/Popup/PopupReward/Popup"));
		Click(spin + "Spin");
		Assert.True(EngineHost.RunUntil(() => Shown(spin + "Reward"), 10));
		int paid = int.Parse(Text(spin + "Reward/Amount"));
		// The payout is one of the wheel's eight amounts, the multiples of 25 from 25 to 200.
		Assert.Contains(paid, new[] { 25, 50, 75, 100, 125, 150, 175, 200 });
		Click(spin + "Reward");
		EngineHost.RunFor(0.5f);
		// If the wheel pays 50, the balance is INIT_JEWEL + 50, because the new player has spent
		// nothing.
		Assert.Equal(Global.INIT_JEWEL + paid, User.jewel);
		Assert.False(Shown("UI Root/Popup/PopupSpin/Popup"));

		// Saved without a quit; no second reward that day.
		Start();
		Assert.True(ReachMainScene());
		EngineHost.RunFor(0.5f);
		Assert.Equal(Global.INIT_JEWEL + paid, User.jewel);
		Assert.False(Shown("UI Root/Popup/PopupReward/Popup"));
	}

	[Fact]
	public void TheRewardPopupOpensOnceADay() {
		StartNewPlayer();
		StartAfter(0);
		Assert.False(Shown("UI Root/Popup/PopupReward/Popup"));
	}

	[Fact]
	public void TheMenuSwitchesSoundSignsInAndOutReportsReviewsAndClears() {
		StartNewPlayer(SystemLanguage.Korean);
		// Waits up to 120 seconds for stage 2 or later, so the menu opens during a battle. Korean
		// is chosen so that the ID label below comes out in Korean.
		Assert.True(EngineHost.RunUntil(() => SingletonMono<GameManager>.Instance.stage >= 2, 120));
		Click("UI Root/BtnMenu");
		EngineHost.RunFor(0.5f);
		Assert.True(SingletonMono<GameManager>.Instance.IsPauseBattle());

		Click(menu + "Music/Button");
		Click(menu + "Sound/Button");
		// One click on each switch turns it off, so each button now offers "On".
		Assert.Equal(Locale.Text("On"), Text(menu + "Music/Button/Label"));
		Assert.Equal(Locale.Text("On"), Text(menu + "Sound/Button/Label"));

		Assert.Equal("아이디:" + Social.localUser.id, Text(menu + "ID"));
		Click(menu + "Login/Button");
		Assert.Equal(Locale.Text("Login"), Text(menu + "Login/Button/Label"));
		Assert.Equal("아이디:NotLogin", Text(menu + "ID"));
		Click(menu + "Login/Button");
		Assert.Equal(Locale.Text("Connected"), Text(menu + "Login/Button/Label"));
		Assert.Equal("아이디:" + Social.localUser.id, Text(menu + "ID"));

		// Only console output written after this point is searched, so earlier log lines cannot
		// satisfy the checks.
		int before = log.ToString().Length;
		Click(menu + "Ranking/Button");
		Click(menu + "Achievement/Button");
		string shown = log.ToString().Substring(before);
		Assert.Contains(Global.leaderboard_stage_clear_ranking2 + ": Player", shown);
		Assert.Contains(GPG.achievement_first_stage_clear + ": 100%", shown);

		Click(menu + "Review/Button");
		Click(menu + "Site");
		Assert.Equal(new[] { Global.REVIEW_URL, "https://community.example/game" }, EngineHost.openedURLs);
		Click(menu + "ClearAsset");
		// ClearAsset empties both gold and jewels.
		Assert.Equal(0, User.gold + User.jewel);
		Click(menu + "Close");
		EngineHost.RunFor(0.6f);
		Assert.False(SingletonMono<GameManager>.Instance.IsPauseBattle());

		// After a restart the sound switches, the review flag and the cleared gold come back from
		// the saved data, and the Site button is hidden.
		Start();
		Assert.True(ReachMainScene());
		Assert.False(Singleton<DataManager>.Instance.musicOn);
		Assert.False(Singleton<DataManager>.Instance.soundOn);
		Assert.True(User.reviewed);
		Assert.Equal(0, User.gold);
		Assert.False(Shown(menu + "Site"));
		Click("UI Root/BtnMenu");
		Assert.Equal(Locale.Text("On"), Text(menu + "Music/Button/Label"));
	}
}
