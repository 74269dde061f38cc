/*
 * Fills the title, message and confirm-button labels for one ConfirmPopupType and opens the popup
 * object found by its scene path; either button closes that same object. ShowPopup has to run
 * first, because the popupType it stores decides whether confirming also quits the game. The
 * events are static, so listeners attached once hear the answer from every popup shown.
 */
using UnityEngine;

/// <summary>
/// Question or notice by ConfirmPopupType; confirmPopupEvent tells listeners whether the player
/// confirmed (true) or closed it (false), and closePopupEvent follows every close.
/// </summary>
public class ConfirmPopup : MonoBehaviour {
	public UILabel title;
	public UILabel content;
	public UILabel confirmLabel;

	private ConfirmPopupType popupType;

	public static event CloseEventHandler closePopupEvent;
	public static event ConfirmEventHandler confirmPopupEvent;

	public void ShowPopup(ConfirmPopupType cpt) {
		popupType = cpt;
		// Title and confirm label start as "Confirm", and each case overwrites only what differs.
		// NotEnoughRuby, for example, keeps the "Confirm" title, and a type without a case keeps
		// the previous message text.
		title.text = Locale.Text("Confirm");
		confirmLabel.text = Locale.Text("Confirm");

		switch(cpt) {
		case ConfirmPopupType.GameExit:
			title.text = Locale.Text("Quit");
			content.text = Locale.Text("Do you want to quit?");
			confirmLabel.text = Locale.Text("Quit");
			break;
		case ConfirmPopupType.AllocateUnit:
			title.text = Locale.Text("Change formation");
			content.text = Locale.Text("Do you want to assign?");
			break;
		case ConfirmPopupType.UnallocateUnit:
			title.text = Locale.Text("Change formation");
			content.text = Locale.Text("Do you want to unassign?");
			break;
		case ConfirmPopupType.NotEnoughRuby:
			content.text = Locale.Text("Not enough jewel.");
			break;
		case ConfirmPopupType.NotEnoughUnitCount1:
			content.text = Locale.Text("The fewer units placed in the unit slot.\r\n* Require 4 or more units.");
			break;
		case ConfirmPopupType.NotEnoughUnitCount2:
			content.text = Locale.Text("The fewer units placed in the unit slot.\r\n* Require 6 or more units.");
			break;
		case ConfirmPopupType.NotEnoughBattlePower:
			content.text = Locale.Text("Not enough battle power.");
			break;
		case ConfirmPopupType.NotEnoughBattleDelay:
			// The same delay as UserData.CanPvP, counted from the last PvP.
			content.text = string.Format(Locale.Text(DictStringType.PvPDelay),
			                             Util.GetDiffTime(Singleton<DataManager>.Instance.userData.lastPvPDate, Global.AD_SHOW_DELAY_TIME));
			break;
		case ConfirmPopupType.NotFoundOpponent:
			content.text = Locale.Text("We couldn't find a suitable opponent.");
			break;
		case ConfirmPopupType.CantAllSlotEmpty:
			content.text = Locale.Text("You should assign on the slot at least one more unit.");
			break;
		}

		// The popup is looked up by its full hierarchy path here and again in ClosePopup, so
		// renaming or moving it breaks both calls.
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupConfirm/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0.05f);
	}

	/// <summary>
	/// The answer reaches its listeners before the close does. Confirming GameExit quits, which saves first.
	/// </summary>
	public void OnClickConfirm() {
		if(confirmPopupEvent != null) {
			confirmPopupEvent(true);
		}

		ClosePopup();

		// popupType still holds the shown type after ClosePopup, because nothing clears it.
		if(popupType == ConfirmPopupType.GameExit) {
			SingletonMono<GameManager>.Instance.GameQuit();
		}
	}

	public void OnClickClose() {
		ClosePopup();

		// Here the close event fires before the false answer, the reverse of the order in
		// OnClickConfirm.
		if(confirmPopupEvent != null) {
			confirmPopupEvent(false);
		}
	}

	void ClosePopup() {
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupConfirm/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);

		if(closePopupEvent != null) {
			closePopupEvent();
		}
	}
}
