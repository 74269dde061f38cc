/*
 * Runs a two-step jewel purchase. ShowPopup pauses the battle, stores the caller and works out the
 * jewel price from its type. OnClickPurchase later branches on the same type to spend the jewels
 * and apply the result. needAmount, heartAmount and needToConsumeGold are filled only in
 * ShowPopup, so it must run first. Every exit goes through OnClickClose, which resets the camera
 * mask to the UI layer, resumes the battle and raises closePopupEvent.
 */
using UnityEngine;

/// <summary>
/// Jewel purchase confirmation; what it buys depends on the runtime type of the caller, and a null
/// caller or the game-over popup means one heart.
/// </summary>
public class PurchasePopup2 : MonoBehaviour {
	private Object caller;
	public UILabel title;
	public UILabel content;
	public UISprite assetType;
	public UILabel amount;
	
	private int needAmount;
	private int heartAmount;
	private int needToConsumeGold;
	public static event CloseEventHandler closePopupEvent;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClickPurchase() {
		if(caller is UnitItem) {
			// There is no jewel check here for units, because UnitItem.DoPurchase checks and
			// charges the price itself or opens the store prompt.
			OnClickClose();
			GetUnitItem().DoPurchase();
		} 
		else if(Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Jewel, needAmount)) {
			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, needAmount);
			if(caller is CharacterButton) {
				GetCharacterButton().SetOpen();
			} else if(caller is UpgradeButton) {
				// Spends the gold that was on hand when the popup opened, on top of the jewels
				// just charged.
				Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Gold, needToConsumeGold);
				GetUpgradeButton().OnClickUpgrade(true);
			} else if(caller is SkillItemButton) {
				GetSkillItem().DoPurchase();
			} else if(caller == null || caller is GameOverPopup) {
				Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Heart, heartAmount);
			}
			OnClickClose();
		} else {
			OnClickClose();
			if(caller is GameOverPopup) {
				GetGameOverPopup().SetFocus(false);
			}
			SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase3, null);
		}
	}
	
	public void OnClickClose() {
		SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.UI);
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupPurchase2/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Close);
		if(closePopupEvent != null) {
			closePopupEvent();
		}
	}
	
	public void ShowPopup(Object caller) {
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
		this.caller = caller;
		if(caller is CharacterButton) {
			needAmount = GetCharacterButton().GetNeedAmount();
			content.text = Locale.Text("Do you want to buy the slot?");
		} else if(caller is UpgradeButton) {
			// Only the missing gold is priced in jewels; e.g. an upgrade costing 1000 with 700
			// gold held gives needAsset 300, which GetJewelAmountByAsset prices, and the 700 gold
			// is set aside to consume.
			int needAsset = GetUpgradeButton().GetNeedAmount() - Singleton<DataManager>.Instance.GetAsset(AssetType.Gold);
			needAmount = DataManager.GetJewelAmountByAsset(AssetType.Gold, needAsset);
			content.text = string.Format(Locale.Text(DictStringType.BuyNotEnoughGold), needAsset);
			needToConsumeGold = Singleton<DataManager>.Instance.GetAsset(AssetType.Gold);
		} else if(caller is UnitItem) {
			needAmount = GetUnitItem().GetNeedAmount();
			content.text = Locale.Text("Do you want to buy the character?");
		} else if(caller is SkillItemButton) {
			needAmount = GetSkillItem().GetNeedAmount();
			content.text = Locale.Text("Do you want to upgrade the skill?");
		}
		else if(caller == null || caller is GameOverPopup) {
			heartAmount = 1;
			needAmount = DataManager.GetJewelAmountByAsset(AssetType.Heart, heartAmount);
			content.text = string.Format(Locale.Text(DictStringType.BuyNotEnoughHeart), heartAmount);
		}
		
		assetType.spriteName = "jewel";
		amount.text = needAmount.ToString();
		
		GameObject popup = GameObject.Find("/UI Root/Popup/PopupPurchase2/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popup, PopupAnimationType.Open, 0.05f);
	}
	
	/// <summary>
	/// Each helper is a direct cast that throws InvalidCastException for any other type, so it is
	/// called only inside the matching is check.
	/// </summary>
	private CharacterButton GetCharacterButton() {
		return (CharacterButton)caller;
	}
	
	private UpgradeButton GetUpgradeButton() {
		return (UpgradeButton)caller;
	}
	
	private GameOverPopup GetGameOverPopup() {
		return (GameOverPopup)caller;
	}
	
	private UnitItem GetUnitItem() {
		return (UnitItem)caller;
	}
	
	private SkillItemButton GetSkillItem() {
		return (SkillItemButton)caller;
	}
}
