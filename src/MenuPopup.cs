/*
 * Drives the in-game options menu. Start fills a fixed array of localized labels. ShowPopup opens
 * the panel by its scene path, pauses the battle and redraws the music, sound and login labels.
 * OnClickClose resumes the battle before the close animation runs. Each toggle handler flips or
 * changes state held by DataManager or GPGSManager, applies it, then redraws its label. Because
 * that state lives in those singletons rather than in this class, every label is re-read from them
 * instead of cached.
 */
using UnityEngine;

public class MenuPopup : MonoBehaviour {
	public UILabel loginID;
	public UILabel sound;
	public UILabel music;
	public UILabel login;
	/// <summary>
	/// Set by ShowPopup and never cleared in this class, so once the menu has opened, Update
	/// rewrites the ID label every frame.
	/// </summary>
	private bool showPopup = false;
	
	private bool clickReview = false;
	public UILabel[] label;
	
	public GameObject site;
	
	void Start () {
		// Needs at least twelve entries in label, indices 0 to 11, in the order assigned below.
		label[0].text = Locale.Text("Ranking");
		label[1].text = Locale.Text("View");
		label[2].text = Locale.Text("Achievement");
		label[3].text = Locale.Text("View");
		label[4].text = Locale.Text("Music");
		// Each toggle label names the state a tap would switch to, so with music on it reads Off.
		if(Singleton<DataManager>.Instance.musicOn) 
			label[5].text = Locale.Text("Off");
		else
			label[5].text = Locale.Text("On");
		
		label[6].text = Locale.Text("Sound");
		if(Singleton<DataManager>.Instance.soundOn) 
			label[7].text = Locale.Text("Off");
		else
			label[7].text = Locale.Text("On");
		
		label[8].text = Locale.Text("Write Review");
		label[9].text = Locale.Text("Review");
		label[10].text = Locale.Text("Google Play Login");		
		
		if(SingletonMono<GPGSManager>.Instance.IsLogon())
			label[11].text = Locale.Text("Connected");
		else
			label[11].text = Locale.Text("Login");
		
		
		// The site entry is activated only for Korean; otherwise it keeps the active state the
		// scene gives it.
		if(Singleton<DataManager>.Instance.language == SystemLanguage.Korean)
			site.SetActive(true);	
	}
	
	void Update () {
		if(showPopup) {
			loginID.text = "아이디:" + SingletonMono<GPGSManager>.Instance.GetID();
		}
	}
	
	void OnEnable() {
		if(clickReview) {
		}
	}
	
	void SetMusicLabel() {
		if(Singleton<DataManager>.Instance.musicOn) 
			music.text = Locale.Text("Off");
		else
			music.text = Locale.Text("On");
	}
	
	void SetSoundLabel() {
		if(Singleton<DataManager>.Instance.soundOn) 
			sound.text = Locale.Text("Off");
		else
			sound.text = Locale.Text("On");
	}
	
	void SetLoginLabel() {
		if(SingletonMono<GPGSManager>.Instance.IsLogon())
			login.text = Locale.Text("Connected");
		else
			login.text = Locale.Text("Login");
	}
	
	public void ShowPopup() {
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupMenu/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open);
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
		
		showPopup = true;
		// The labels are redrawn on every open because the flags may have changed since Start
		// filled them.
		SetMusicLabel();
		SetSoundLabel();
		SetLoginLabel();
	}
	
	public void OnClickClose() {
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupMenu/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
	}
	
	public void OnClickReview() {
		clickReview = true;
		Application.OpenURL(Global.REVIEW_URL);
		Singleton<DataManager>.Instance.userData.CheckReview();
	}
	
	public void OnClickRanking() {
		SingletonMono<GPGSManager>.Instance.ShowLeaderboardUI();
	}
	
	public void OnClickArchive() {
		SingletonMono<GPGSManager>.Instance.ShowAchievementsUI();
	}
	
	public void OnClickInven() {
		SingletonMono<IAPManager>.Instance.QueryInventory();
	}
	
	public void OnClickMusic() {
		if(Singleton<DataManager>.Instance.musicOn) {
			Singleton<DataManager>.Instance.musicOn = !Singleton<DataManager>.Instance.musicOn;
			Singleton<DataManager>.Instance.SaveToPrefs();
			SoundManager.instance.StopBGM();
		} else {
			Singleton<DataManager>.Instance.musicOn = !Singleton<DataManager>.Instance.musicOn;
			Singleton<DataManager>.Instance.SaveToPrefs();
			SoundManager.instance.PlayBGM(0f, 1f);
		}
		SetMusicLabel();
	}
	
	public void OnClickSound() {
		if(Singleton<DataManager>.Instance.soundOn) {
			// Sound is paused or resumed from the old flag value, and only then is the flag
			// flipped and saved; e.g. with soundOn true, the sound pauses and soundOn becomes
			// false.
			SoundManager.instance.PauseSound();
		} else {
			SoundManager.instance.ResumeSound();
		}
		Singleton<DataManager>.Instance.soundOn = !Singleton<DataManager>.Instance.soundOn;
		Singleton<DataManager>.Instance.SaveToPrefs();
		SetSoundLabel();
	}
	
	public void OnClickLogin() {
		if(SingletonMono<GPGSManager>.Instance.IsLogon()) {
			SingletonMono<GPGSManager>.Instance.DoLogout();
		} else {
			SingletonMono<GPGSManager>.Instance.DoLogin();
		}
		// Reads IsLogon straight after the call, so the label shows whatever GPGSManager reports
		// at that moment.
		SetLoginLabel();
	}
	
	public void OnClickClearAsset() {
		Singleton<DataManager>.Instance.userData.ClearAsset();
	}
	
	public void OnClickSite() {
		Application.OpenURL("https://community.example/game");
	}
}
