/*
 * Wraps the Google Play Games platform through Unity's Social API: sign-in, achievement and
 * leaderboard UIs, score reports, stage milestone achievements, and the signed-in user's id, name
 * and image. Init must run first, because Activate makes PlayGamesPlatform the Social.Active
 * platform that the casts here depend on. Every report and profile call checks authentication
 * first.
 */
using UnityEngine;


using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

public class GPGSManager : SingletonMono<GPGSManager> {

	void Start () {
    }

	void Update () {
    }

    bool login = false;
    /// <summary>
    /// Per-session score counters indexed by BoardType ordinal, so they cover ordinals 0 to 9. A
    /// value of 0 means not yet loaded this session.
    /// </summary>
    long[] myScores;

    public void Init() {
        myScores = new long[10];

        if (SystemInfo.deviceType != DeviceType.Desktop) {
            PlayGamesPlatform.DebugLogEnabled = true;
        }

        // Sign-in is tried only when the user is not already authenticated.
        PlayGamesPlatform.Activate();
        DoLogin();
    }

    public void DoLogin() {
        if (!Social.localUser.authenticated) {        
            Social.localUser.Authenticate( LoginCallback );
        }
    }

    void LoginCallback(bool result) {
    }

    public void ShowAchievementsUI() {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI() {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Returns without reporting when signed out. An unmatched board type leaves the board id
    /// empty.
    /// </summary>
    public void AddScore(BoardType bt, long score) {
        if (!Social.localUser.authenticated) return;

        string sBoard = string.Empty;
        switch (bt) {
        case BoardType.StageClear1: sBoard = Global.leaderboard_stage_clear_ranking1;        break;
        case BoardType.StageClear2: sBoard = Global.leaderboard_stage_clear_ranking2;        break;
        case BoardType.PvPRanking3: sBoard = Global.leaderboard_pvp3_ranking;           break;
        case BoardType.PvPRanking5: sBoard = Global.leaderboard_pvp5_ranking;           break;
        case BoardType.PvPRanking8: sBoard = Global.leaderboard_pvp8_ranking;           break;
        case BoardType.BattlePower: sBoard = Global.leaderboard_team_battle_power_ranking;   break;
        }
        
        // BattlePower and StageClear1 report the caller's score directly. The other boards ignore
        // score and report a counter that rises by one per call.
        if (bt == BoardType.BattlePower) {
            Social.ReportScore(score, sBoard, (bool success) => {
            });
        } else if (bt == BoardType.StageClear1) {
            Social.ReportScore(score, sBoard, (bool success) => {
            });
        } else {
            // First report for a board this session: the player's loaded count plus 1, or 1 when
            // the player has no entry yet.
            if (myScores[(int)bt] == 0) {
                // The counter is seeded inside the asynchronous callback, so it stays 0 until the
                // scores arrive.
                Social.LoadScores(sBoard, scores => {
                    myScores[(int)bt] = 1;
                    if (scores.Length > 0) {
                        for (int i = 0; i < scores.Length; i++) {
                            if (scores[i].userID == Social.localUser.id) {
                                myScores[(int)bt] = scores[i].value + 1;
                                break;
                            }
                        }
                    }

                    Debug.Log(bt + ", Score:" + myScores[(int)bt]);

                    Social.ReportScore(myScores[(int)bt], sBoard, (bool success) => {
                    });

                }
                );
            } else {
                // Later reports step the cached value without reloading: a loaded 7 reports 8
                // first and then 9.
                myScores[(int)bt]++;
                Debug.Log(bt + ", Score:" + myScores[(int)bt]);
                Social.ReportScore(myScores[(int)bt], sBoard, (bool success) => {
                });
            }
        }
    }

    /// <summary>
    /// Reports full progress only when the stage equals one of the listed values exactly; any other
    /// stage reports nothing.
    /// </summary>
    public void UpdateAchievements() {
        if (!Social.localUser.authenticated) return;

        string achievementID = string.Empty;
        if (SingletonMono<GameManager>.Instance.stage == 2) {
            achievementID = GPG.achievement_first_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 10) {
            achievementID = GPG.achievement_10th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 50) {
            achievementID = GPG.achievement_50th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 100) {
            achievementID = GPG.achievement_100th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 500) {
            achievementID = GPG.achievement_500th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 1000) {
            achievementID = GPG.achievement_1000th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 2000) {
            achievementID = GPG.achievement_2000th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 3000) {
            achievementID = GPG.achievement_3000th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 4000) {
            achievementID = GPG.achievement_4000th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 5000) {
            achievementID = GPG.achievement_5000th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 6000) {
            achievementID = GPG.achievement_6000th_stage_clear;
        } else if (SingletonMono<GameManager>.Instance.stage == 7000) {
            achievementID = GPG.achievement_7000th_stage_clear;
        }

        if (achievementID != string.Empty) Social.ReportProgress(achievementID, 100.0f, (bool success) => {});
    }

    /// <summary>
    /// Returns the literal "NotLogin" when signed out; DataManager.GetUserGID passes it on except
    /// on desktop.
    /// </summary>
    public string GetID() {
        if (Social.localUser.authenticated)
            return Social.localUser.id;

        return "NotLogin";
    }

    /// <summary>
    /// The cast depends on Init having activated PlayGamesPlatform.
    /// </summary>
    public void DoLogout() {
        if (Social.localUser.authenticated) {
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
        }
    }

    public string GetImageURL() {
        if (Social.localUser.authenticated) {
            return ((GooglePlayGames.PlayGamesPlatform)Social.Active).GetUserImageUrl();
        }
        return string.Empty;
    }

    public string GetName() {
        if (Social.localUser.authenticated) {
            return Social.localUser.userName;
        }
        return string.Empty;
    }   

    public bool IsLogon() {
        return Social.localUser.authenticated;
    }
}
