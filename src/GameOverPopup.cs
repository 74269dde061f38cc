using UnityEngine;
using System.Collections;

/// <summary>
/// Shown when every unit is down: restart from the restart stage for hearts, or start again from the
/// first stage. With auto restart or auto revive on, it does so by itself once its count runs out.
/// </summary>
public class GameOverPopup : MonoBehaviour {
	public UILabel title;
	public UILabel content;
	public UILabel restartLabel;
	public UILabel heartAmount;
	public UILabel reviveLabel;
	public UILabel countLabel;

	IEnumerator ieAutoRestart;

	public void ShowPopup() {
		title.text = Locale.Text("Restart");
		content.text = Locale.Text("Unfortunately you are annihilated.\r\nWhat do you want to do?");
		restartLabel.text = string.Format(Locale.Text(DictStringType.Restart), Singleton<DataManager>.Instance.userData.GetRestartStage());
		heartAmount.text = DataManager.GetNeedToRestartHeart().ToString();
		reviveLabel.text = Locale.Text("Start again from the first stage");

		GameObject popup = GameObject.Find("/UI Root/Popup/PopupGameOver/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0.05f);

		bool auto = Singleton<DataManager>.Instance.IsAutoRestart() || Singleton<DataManager>.Instance.IsAutoRevive();
		countLabel.gameObject.SetActive(auto);
		if(auto) {
			ieAutoRestart = coAutoRestart();
			StartCoroutine(ieAutoRestart);
		}
	}

	/// <summary>
	/// Counts down GetRestartCount seconds, then waits until the chosen action can be paid for.
	/// </summary>
	IEnumerator coAutoRestart() {
		for(int i=DataManager.GetRestartCount();i>0;i--) {
			countLabel.text = i.ToString();
			yield return new WaitForSeconds(1.0f);
		}
		countLabel.text = "0";

		while(true) {
			if(Singleton<DataManager>.Instance.IsAutoRestart() && Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Heart, DataManager.GetNeedToRestartHeart())) {
				ieAutoRestart = null;
				OnClickRestart();
				yield break;
			}
			if(Singleton<DataManager>.Instance.IsAutoRevive() && SingletonMono<GameManager>.Instance.CanRevive()) {
				ieAutoRestart = null;
				OnClickRevive();
				yield break;
			}
			yield return null;
		}
	}

	public void OnClickRestart() {
		int needHeart = DataManager.GetNeedToRestartHeart();
		if(Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Heart, needHeart)) {
			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Heart, needHeart);
			ClosePopup();
			SingletonMono<GameManager>.Instance.DoRestart();
		} else {
			ShowPurchaseHeart();
		}
	}

	public void OnClickRevive() {
		if(SingletonMono<GameManager>.Instance.CanRevive()) {
			ClosePopup();
			SingletonMono<GameManager>.Instance.DoRevive();
		} else {
			ShowPurchaseHeart();
		}
	}

	/// <summary>
	/// A null caller makes PurchasePopup2 sell one heart.
	/// </summary>
	void ShowPurchaseHeart() {
		SetFocus(false);
		SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, null);
	}

	/// <summary>
	/// Called with false only: the popup steps back below the one that opens over it.
	/// </summary>
	public void SetFocus(bool focus) {
		Util.SetLayer(GameObject.Find("/UI Root/Popup/PopupGameOver").transform, LayerType.UI);
	}

	void ClosePopup() {
		if(ieAutoRestart != null) {
			StopCoroutine(ieAutoRestart);
			ieAutoRestart = null;
		}

		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		SoundManager.instance.PlayBGM(0);

		GameObject popup = GameObject.Find("/UI Root/Popup/PopupGameOver/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
	}
}
