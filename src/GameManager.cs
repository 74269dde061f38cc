/*
 * Runs the game's top-level flow: startup, stage progress, game over, restart and revive, pause,
 * quit, and the end of a PvP match. Start either calls Init at once or has DataManager load first
 * and waits for its loadCompleteEvent. Init sets loadDataComplete, and its coroutine restores the
 * restart stage and initializes the UI, the units and in-app billing. ClearStage saves progress
 * and grants jewels before DoIncreaseStage moves `stage` forward, while GameOver, DoRestart and
 * DoRevive toggle isGameOver and reset the stage through SetStage. The isPauseBattle flag drives
 * GetDeltaTime, and searchingOpponent blocks unpausing until coPvPOver clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : SingletonMono<GameManager> {
    public static bool isRelease = true;

    /// <summary>
    /// Read by GetDeltaTime, which returns 0 while this is true; change it through
    /// SetPausePlayBattle so the searchingOpponent rule is kept.
    /// </summary>
    public bool isPauseBattle = false;
    public int stage = 1;
    public bool loadDataComplete = false;
    /// <summary>
    /// Starts true; GameOver sets it, and DoRestart and DoRevive clear it.
    /// </summary>
    public bool isGameOver = true;
    /// <summary>
    /// Set by SearchingOpponent and cleared near the end of coPvPOver; while true,
    /// SetPausePlayBattle refuses to unpause.
    /// </summary>
    public bool searchingOpponent = false;

    public bool isPvPMode = false;
    public PvPType pvpType;

    /// <summary>
    /// While true, Start calls Init directly and coInitGame also queries the billing inventory;
    /// when false, Start has DataManager load its data first.
    /// </summary>
    private bool loadDataFromStartScene = true;

    Vector3 ResetCamera;
    Vector3 Origin;
    Vector3 Difference;
    bool Drag = false;

    void Awake()
    {
		// Keeps the device screen from dimming or locking during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
    void Start ()
    {
		ResetCamera = Camera.main.transform.position;
        if (loadDataFromStartScene)
            Init();
        else
        {
            SoundManager.instance.SetSoundList();
            Singleton<DataManager>.Instance.Init();
            // Init runs only once DataManager raises this event.
            Singleton<DataManager>.Instance.loadCompleteEvent += OnLoadComplete;
        }
    }

    void OnLoadComplete()
    {
        Init();
    }

    void Init()
    {
        loadDataComplete = true;
        StartCoroutine(coInitGame());
    }
	
	IEnumerator coInitGame()
	{
        // The stage shown and played comes from saved user data, not from the field's default of
        // 1.
        stage = Singleton<DataManager>.Instance.userData.GetRestartStage();
		SingletonMono<UIManager>.Instance.stageText.text = stage.ToString();
		SingletonMono<UIManager>.Instance.Init();
		SoundManager.instance.PlayBGM(0);

        // BGM 0 always starts; BGM 3 at 0.5 volume is added only when music is enabled.
        if(Singleton<DataManager>.Instance.musicOn)
		    SoundManager.instance.PlayBGM(3, 0.5f);
		SingletonMono<UnitManager>.Instance.Init();
        // Attaches the billing event handlers, so it must run before QueryInventory, whose results
        // arrive through those handlers.
        SingletonMono<IAPManager>.Instance.Init(SingletonMono<WWWManager>.Instance.IAPKey);
        if(loadDataFromStartScene)
            SingletonMono<IAPManager>.Instance.QueryInventory();
        yield return null;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Uses the raw frame time rather than GetDeltaTime, so DataManager keeps updating while
        // the battle is paused.
        Singleton<DataManager>.Instance.Update(Time.deltaTime);
    }

    public void ClearStage()
    {
        // Progress and the bonus popup use the stage just cleared; only afterwards does
        // DoIncreaseStage advance `stage` and grant jewels for the new stage. Clearing stage 40,
        // for example, saves 40 as cleared and 41 as current, shows the event popup, then moves to
        // 41.
        Singleton<DataManager>.Instance.userData.SetMaxClearedStage(stage);
        SingletonMono<UIManager>.Instance.ShowClearBonus(DataManager.GetBonusBattlePower(stage), AssetType.Jewel, DataManager.GetBonusJewel(stage));
        Singleton<DataManager>.Instance.userData.SetCurrentStage(stage + 1);

        // Fires on every 40th stage: 40, 80, 120 and so on.
        if(stage % 40 == 0)
            SingletonMono<UIManager>.Instance.ShowEventPopup();

        DoIncreaseStage();
    }
	
	public void GameOver ()
    {
        isGameOver = true;
        StartCoroutine (coGameOver ());
	}

	/// <summary>
	/// Stops the music, waits 1 s, plays the game-over sound, waits 2 s more, then shows the popup,
	/// about 3 s in all.
	/// </summary>
	IEnumerator coGameOver()
	{
		SoundManager.instance.StopBGM ();
		yield return new WaitForSeconds(1f);
        SoundManager.instance.playSound("gameover");
        yield return new WaitForSeconds(2f);
		SingletonMono<UIManager>.Instance.ShowPopup(PopupType.GameOver);
	}

    public void DoRestart()
    {
        isGameOver = false;
        // Resumes from the restart stage in user data, the same source coInitGame uses.
        SetStage(Singleton<DataManager>.Instance.userData.GetRestartStage());
        SingletonMono<UnitManager>.Instance.DoRestart();
    }
	
    public void DoRevive()
    {
        isGameOver = false;
        // 광고보고 부활하면 다시 1스테이지에서 할 수 있도록
        Singleton<DataManager>.Instance.userData.maxClearStage = 1;
        SetStage(1);
        SingletonMono<UnitManager>.Instance.DoRestart();
    }

    /// <summary>
    /// True only when the heart count is above zero.
    /// </summary>
    public bool CanRevive()
    {
        // 하트 가지고 있어야 부활 가능
        if (Singleton<DataManager>.Instance.GetAsset(AssetType.Heart) > 0)
            return true;
        else
            return false;
    }

    void LateUpdate()
    {
        if (!Drag && Input.GetMouseButtonUp(0))
        {
        }

        if (Input.GetMouseButtonUp(1))
        {
            Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Updates only the field and the on-screen label; nothing is saved.
    /// </summary>
    public void SetStage(int stage)
    {
        this.stage = stage;
        SingletonMono<UIManager>.Instance.stageText.text = this.stage.ToString();
    }

    void DoIncreaseStage()
    {
        stage++;
        SingletonMono<UIManager>.Instance.stageText.text = stage.ToString();

        // After the increment this holds for any starting stage of 1 or more, so each clear adds 1
        // to the leaderboard score.
        if (stage > 1)
        {
            SingletonMono<GPGSManager>.Instance.AddScore(BoardType.StageClear2, 1);
            SingletonMono<GPGSManager>.Instance.UpdateAchievements();
        }
        // The jewel amount is looked up for the new stage number.
        Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, DataManager.GetBonusJewel(stage));
    }

    public bool IsPauseBattle()
    {
        return isPauseBattle;
    }

    /// <summary>
    /// A pause request always goes through, but an unpause is ignored while searchingOpponent is
    /// true.
    /// </summary>
    public void SetPausePlayBattle(bool pause)
    {
        if (searchingOpponent && pause == false)
            return;
        
        isPauseBattle = pause;
    }

    /// <summary>
    /// Returns 0 while paused; otherwise caps the frame time at 0.05 s, so a 0.2 s hitch still
    /// advances the game by only 0.05 s.
    /// </summary>
    public static float GetDeltaTime()
    {
        if (SingletonMono<GameManager>.Instance.isPauseBattle)
            return 0;

        return Mathf.Clamp(Time.deltaTime, 0, 0.05f);
    }

    public int GetCurrentStage()
    {
        return stage;
    }

    public int GetMaxClearedStage()
    {
        return Singleton<DataManager>.Instance.userData.maxClearStage;
    }

    public void GameQuitPopup()
    {
        // The handler removes itself in OnClosePopupEvent, so it is attached for one close at a
        // time.
        ConfirmPopup.closePopupEvent += OnClosePopupEvent;
        SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.GameExit);
    }

    void OnClosePopupEvent()
    {
        ConfirmPopup.closePopupEvent -= OnClosePopupEvent;
        // Resumes the battle unless an opponent search is under way, then restores the UI camera
        // mask.
        SetPausePlayBattle(false);
        SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.UI);
    }
    
    public void GameQuit()
    {
        // Pauses first so the battle stops during the two-second wait before Application.Quit;
        // SaveToServer is not awaited.
        SetPausePlayBattle(true);
        Singleton<DataManager>.Instance.userData.SaveToServer();
        StartCoroutine(coGameQuit());
    }

    IEnumerator coGameQuit()
    {
        yield return new WaitForSeconds(2);
        Application.Quit();
    }

    public void SearchingOpponent()
    {
        SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
        searchingOpponent = true;
    }

    /// <summary>
    /// Only true has an effect; isPvPMode is set back to false at the end of coPvPOver.
    /// </summary>
    public void SetPvPMode(bool pvpMode)
    {
        if (pvpMode)
        {
            isPvPMode = true;
            SingletonMono<UnitManager>.Instance.Clear();
        }
        else
        {
            
        }
    }

    public void StartPvP()
    {
        SingletonMono<UnitManager>.Instance.InitPvP();
    }

    public void PvPOver(UnitTeam winnerTeam)
    {
        StartCoroutine(coPvPOver(winnerTeam));
    }

    /// <summary>
    /// Stops the music, waits 2 s and pauses, then shows a win or lose popup, rewarding jewels and
    /// recording a win or a loss for pvpType. After about 4 s it closes the popup, resets the
    /// search button and, a second later, leaves PvP and restarts the normal stage.
    /// </summary>
    IEnumerator coPvPOver(UnitTeam winnerTeam)
    {
        SoundManager.instance.StopBGM();
        yield return new WaitForSeconds(2);

        SetPausePlayBattle(true);
        // Transform.Find looks these children up by name, so the names must match the UI hierarchy
        // or the .gameObject access throws.
        GameObject frame = SingletonMono<UIManager>.Instance.pvpContainer.transform.Find("Back").gameObject;
        GameObject popup = SingletonMono<UIManager>.Instance.pvpContainer.transform.Find("Popup3").gameObject;
        tk2dTextMesh title = popup.transform.Find("Title").gameObject.GetComponent<tk2dTextMesh>();

        

        if (winnerTeam == UnitTeam.Ally)
        {
            SoundManager.instance.playSound("victory");
            title.text = "PvP Win!";
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, Singleton<DataManager>.Instance.GetJewelForPvPWin(SingletonMono<GameManager>.Instance.pvpType));
            Singleton<DataManager>.Instance.userData.SetPvPWin(SingletonMono<GameManager>.Instance.pvpType, true);
        }
        else
        {
            SoundManager.instance.playSound("lose");
            title.text = "PvP Lose!";
            Singleton<DataManager>.Instance.userData.SetPvPWin(SingletonMono<GameManager>.Instance.pvpType, false);
           
        }

        SingletonMono<UIManager>.Instance.pvpContainer.SetActive(true);
        frame.SetActive(true);
        popup.SetActive(true);
        // Starting from zero scale lets the tween grow the popup into view over 0.5 s.
        popup.transform.localScale = Vector3.zero;
        Vector3 scaleTo = new Vector3(1, 1, 1);
        TweenScale tween = TweenScale.Begin(popup, 0.5f, scaleTo);
        tween.animationCurve = SingletonMono<UIManager>.Instance.animationOpenCurve;

        yield return new WaitForSeconds(4);

        // X and Y shrink to 0 while Z stays 1.
        scaleTo = new Vector3(0, 0, 1);
        tween = TweenScale.Begin(popup, 0.3f, scaleTo);
        tween.animationCurve = SingletonMono<UIManager>.Instance.animationCloseCurve;

        yield return new WaitForSeconds(0.3f);

        frame.SetActive(false);
        popup.SetActive(false);
        SingletonMono<UIManager>.Instance.pvpContainer.SetActive(false);
        SingletonMono<UIManager>.Instance.lastItem.buttonLabel.text = Locale.Text("Search");
        SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();

        yield return new WaitForSeconds(1);
        isPvPMode = false;
        // This must be cleared before SetPausePlayBattle(false), or the unpause would be ignored.
        searchingOpponent = false;
        SetPausePlayBattle(false);
        SoundManager.instance.PlayBGM(0);
        DoRestart();
    }
}
