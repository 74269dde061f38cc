/*
 * Holds game-wide static settings: the server endpoint and store links, starting resources, data
 * and slot limits, and leaderboard ids. URL is the only one not fixed at compile time. It is read
 * once from the environment when the class is first used, with a built-in fallback.
 */
using System;

/// <summary>
/// Game-wide settings and limits.
/// </summary>
public static class Global {
	#region Server
	// The game server's address; GAME_SERVER_URL points it elsewhere.
	public static string URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";
	public static readonly Version CLIENT_VERSION = new Version(1, 0, 0);
	public const bool FREE_VERSION = true;
	public const string DOWNLOAD_URL = "https://store.example/game";
	public const string REVIEW_URL = "https://store.example/game/review";
	public const string UNITYADS_ID = "ADS_GAME_ID";
	#endregion

	#region Limits
	public const int INIT_GOLD = 500;
	public const int INIT_JEWEL = 50;
	public const int MAX_CHARACTER_DATA = 21;
	/// <summary>
	/// Bounds every slot loop in UnitManager. A stage battle fields up to this many allies, while
	/// PvP caps the count lower through GetMaxPvPUnitCount.
	/// </summary>
	public const int MAX_CHARACTER_SLOT = 8;
	public const int MAX_STAT_DATA = 9;
	public const int MAX_SKILL_DATA = 5;
	public const int MAX_HEART = 5;
	/// <summary>
	/// Also serves as the PvP wait passed to Util.GetDiffTime in ConfirmPopup.
	/// </summary>
	public const int AD_SHOW_DELAY_TIME = 300;
	#endregion

	#region Leaderboards
	public const string leaderboard_stage_clear_ranking1 = GPG.leaderboard_stage_clear_ranking;
	public const string leaderboard_stage_clear_ranking2 = "GPG_LEADERBOARD_STAGE_CLEAR_RANKING2_ID";
	public const string leaderboard_pvp3_ranking = GPG.leaderboard_pvp_ranking;
	public const string leaderboard_pvp5_ranking = "GPG_LEADERBOARD_PVP5_RANKING_ID";
	public const string leaderboard_pvp8_ranking = "GPG_LEADERBOARD_PVP8_RANKING_ID";
	public const string leaderboard_team_battle_power_ranking = "GPG_LEADERBOARD_TEAM_BATTLE_POWER_RANKING_ID";
	#endregion
}
