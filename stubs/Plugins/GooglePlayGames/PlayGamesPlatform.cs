// Stands in for GooglePlayGames' PlayGamesPlatform: a local player who signs in and out, scores and achievements kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public static bool DebugLogEnabled;

		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		readonly LocalPlayer player = new LocalPlayer();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static void Activate() {
			Social.Active = instance;
		}

		public ILocalUser localUser { get { return player; } }

		public void SignOut() {
			player.authenticated = false;
		}

		// The local player's picture is served by the game server's stand-in on this machine.
		public string GetUserImageUrl() {
			return Global.URL + "portrait.png";
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			if (player.authenticated) scores[board] = score;
			callback(player.authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (player.authenticated) achievements[achievementID] = progress;
			callback(player.authenticated);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback) {
			if (scores.ContainsKey(leaderboardID)) callback(new IScore[] { new Score(player.id, scores[leaderboardID]) });
			else callback(new IScore[0]);
		}

		/// <summary>
		/// This stub only logs the achievements, whereas the Play Games plugin opens its
		/// achievements screen.
		/// </summary>
		public void ShowAchievementsUI() {
			Debug.Log("Achievements: " + achievements.Count);
			foreach (KeyValuePair<string, double> a in achievements) Debug.Log(a.Key + ": " + a.Value + "%");
		}

		public void ShowLeaderboardUI() {
			Debug.Log("Leaderboards: " + scores.Count);
			foreach (KeyValuePair<string, long> s in scores) Debug.Log(s.Key + ": " + player.userName + " " + s.Value);
		}

		// id and name come from the PLAYER_ID and PLAYER_NAME environment variables, else plain defaults.
		class LocalPlayer : ILocalUser {
			public bool authenticated { get; set; }
			public string id { get { return Environment.GetEnvironmentVariable("PLAYER_ID") ?? "player"; } }
			public string userName { get { return Environment.GetEnvironmentVariable("PLAYER_NAME") ?? "Player"; } }

			/// <summary>
			/// This stub signs in at once with no account and never fails. In the Play Games
			/// plugin, authentication goes through a Google account and can fail.
			/// </summary>
			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				callback(true);
			}
		}

		class Score : IScore {
			public string userID { get; private set; }
			public long value { get; private set; }

			public Score(string userID, long value) {
				this.userID = userID;
				this.value = value;
			}
		}
	}
}
