/*
 * Asks whether to visit the store when jewels run short, with its text set once in Start. Both
 * buttons run the close animation and report the choice through the static confirmPopupEvent:
 * false for close, true for store. A subscriber such as UnitItem learns the answer that way and
 * removes itself. Only the close button also raises closePopupEvent; the store button opens the
 * store menu instead.
 */
using UnityEngine;

public class PurchasePopup3 : MonoBehaviour {
	
	public UILabel content;
	public UILabel storeButton;
	
	public static event CloseEventHandler closePopupEvent;
	public static event ConfirmEventHandler confirmPopupEvent;

	// Use this for initialization
	void Start () {
		content.text = Locale.Text("You have not enough jewel.\r\nDo you want to get more?");
		storeButton.text = Locale.Text("Enter Shop");
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShowPopup() {
		
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupPurchase3/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0.05f);
	}
	
	public void OnClickClose() {
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupPurchase3/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
		if(closePopupEvent != null) {
			closePopupEvent();
		}
		
		if(confirmPopupEvent != null) {
			confirmPopupEvent(false);
		}
	}
	
	public void OnClickStore() {
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupPurchase3/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
		
		if(confirmPopupEvent != null) {
			confirmPopupEvent(true);
		}
		
		// All popups but the game-over one close before the store opens.
		SingletonMono<UIManager>.Instance.AllPopupClose();
		SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Store);
	}
}
