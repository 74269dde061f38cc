/*
 * Starts PvP matchmaking for one PvPType. Start adds the button to UIManager.pvpItems, and
 * OnClickMatch runs its checks before asking WWWManager for an opponent. The answer arrives
 * through the static opponentFoundEvent. A found opponent is stored in DataManager and shown with
 * ShowPvPContainer; when none is found, a notice appears, the label resets and
 * GameManager.searchingOpponent is cleared.
 */
using UnityEngine;

public class PvPItemButton : MonoBehaviour {
	public PvPType pvpType;
	public UIButton button;
	public UILabel buttonLabel;
	public UILabel rewardLabel;
	// Use this for initialization
	void Start () {	
		
		SingletonMono<UIManager>.Instance.pvpItems.Add(this);
		rewardLabel.text = Locale.Text("Reward") + ":";
		buttonLabel.text = Locale.Text("Search");
	}

	void Update() {
	}
	public void OnClickMatch() {
		// The checks run in order and the first failure wins; e.g. a player past the battle delay
		// but with power 15 gets NotEnoughBattlePower. Each refusal calls SetPvPButtonsEnable.
		if(!Singleton<DataManager>.Instance.userData.CanPvP()) {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughBattleDelay);
			SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
		}
		else if(Singleton<DataManager>.Instance.userData.GetTotalBattlePower() < 20) {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughBattlePower);
			SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
		}
		else if(Singleton<DataManager>.Instance.GetSlotUnitCount() < Singleton<DataManager>.Instance.GetNeedPvPUnitCount(pvpType)) {
			// PVP5 has its own unit-count message, and every other type shares the second one.
			if(pvpType == PvPType.PVP5) {
				SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughUnitCount1);
			} else {
				SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughUnitCount2);
			}
			SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
		}
		else if(!SingletonMono<GameManager>.Instance.isPvPMode) {
			SingletonMono<GameManager>.Instance.pvpType = pvpType;

			SoundManager.instance.playSound("button", 1f);
			SingletonMono<GameManager>.Instance.SearchingOpponent();
			buttonLabel.text = Locale.Text("Searching..");
			// Subscribed before the request is sent, so an answer raised during GetOpponent is
			// still received.
			WWWManager.opponentFoundEvent += OnOpponentFoundEvent;
			SingletonMono<WWWManager>.Instance.GetOpponent(pvpType);

		} else {
		}
	}
	
	void OnConfirmPopupEvent(bool confirm) {
		if(confirm) {
			SingletonMono<GameManager>.Instance.PvPOver(UnitTeam.Enemy);
			ResetButton();
		}
	}
	
	void OnOpponentFoundEvent(UserData opponent) {
		// Unsubscribe on every answer, so a later search adds the handler once.
		WWWManager.opponentFoundEvent -= OnOpponentFoundEvent;
		if(opponent != null) {
			Singleton<DataManager>.Instance.userData.SetLastPvPDateNow();
			Singleton<DataManager>.Instance.opponentUserData = opponent;
			SingletonMono<UIManager>.Instance.ShowPvPContainer(this);
		} else {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotFoundOpponent);
			ResetButton();
			SingletonMono<GameManager>.Instance.searchingOpponent = false;
		}
	}
	
	public void SetBattleButton() {
	}
	
	public void ResetButton() {
		SingletonMono<UIManager>.Instance.SetPvPButtonsEnable();
		buttonLabel.text = Locale.Text("Search");
	}
	
	public void SetEnable() {
		button.isEnabled = true;
	}
	
	public void SetDisable() {
		button.isEnabled = false;
	}
}
