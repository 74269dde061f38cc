/*
 * Shows one character in the roster. SetItem binds the CharacterData, registers the row in
 * UIManager.unitItems and fills the labels, and UpdateButton shows either the hire button or the
 * assign button. Assigning writes the unit into the slot chosen in UnitPopup through SetFormation,
 * asking through ConfirmPopup first when that slot is taken. Hiring goes through the Purchase2
 * popup, which calls DoPurchase to charge jewels or open the store prompt. Both confirmations
 * arrive on static events that the handlers unsubscribe from as soon as they fire.
 */
using UnityEngine;

public class UnitItem : MonoBehaviour {
	public UISprite portrait;
	public UISprite unitIcon1;
	public UISprite unitIcon2;
	public GameObject purchaseButton;
	public GameObject setFormationButton;
	public UILabel amount;
	public UILabel unitName;
	public UILabel unitClass;
	public UILabel bonusAttackPower;
	public UILabel totalAttackPower;
	public CharacterData characterData;
	
	public UILabel itemTitle;
	public UILabel purchaseTitle;
	
	// Use this for initialization
	void Start () {
		Util.AddClickEvent(setFormationButton, "OnClickSetFormation");
		Util.AddClickEvent(purchaseButton, "OnClickPurchase");
		
		purchaseTitle.text = Locale.Text("Hire") + ":";
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickSetFormation() 
	{
		// The action is chosen from the label text that UpdateButton wrote, so UpdateButton must
		// have run for the right branch to be taken.
		if(itemTitle.text == Locale.Text("Unassign Unit")) {
			SingletonMono<UnitPopup>.Instance.SetEmpty(characterData.unitID);
		}  else {
			SetFormation(true);
		}
	}
	
	public void SetFormation(bool check) {
		int selectedIndex = SingletonMono<UnitPopup>.Instance.selectIndex;
		SlotData slotData = Singleton<DataManager>.Instance.GetCharacterSlotData(selectedIndex, true);
		// The slot is overwritten when it is empty, when the call comes from a confirmed replace
		// (check false), or when a restart is already pending.
		if(slotData.allocatedUnitID == UnitID.Empty || !check || SingletonMono<UnitPopup>.Instance.needToRestart) {
			slotData.SetAllocateUnitID(characterData.unitID);
			UpdateButton();
			
			// A unit is spawned and the character buttons refreshed only for a first-time assign
			// with no restart pending; a confirmed replace changes slot data only.
			if(check && !SingletonMono<UnitPopup>.Instance.needToRestart) {
				SingletonMono<UnitManager>.Instance.CreateUnit(characterData.unitID, UnitAttribute.Ally, characterData.unitType);
				SingletonMono<UIManager>.Instance.UpdateCharacterButtons();
			}
			SingletonMono<UnitPopup>.Instance.UpdateSlots();
		} else {
			ConfirmPopup.confirmPopupEvent += OnConfirmPopupEvent;
			SingletonMono<UnitPopup>.Instance.SetFocus(false);
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.AllocateUnit);
		}
		// Set on both paths, including when only the confirm popup was shown.
		SingletonMono<UnitPopup>.Instance.needReposition = true;
	}
	
	void OnConfirmPopupEvent(bool confirm) {
		ConfirmPopup.confirmPopupEvent -= OnConfirmPopupEvent;
		if(confirm) {
			// needToRestart is set first, so the follow-up SetFormation(false) replaces the slot
			// without spawning a unit.
			SingletonMono<UnitPopup>.Instance.needToRestart = true;
			SetFormation(false);
		}
	}
	
	public void OnClickPurchase() {
		SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
	}
	
	public void DoPurchase() {
		if(Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Jewel, GetNeedAmount())) {
			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, GetNeedAmount());
			characterData.purchased = true;
			UpdateItem();
			UpdateButton();
		} else {
			PurchasePopup3.confirmPopupEvent += OnStoreConfirmPopupEvent;
			SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase3, null);
		}
	}
	
	void OnStoreConfirmPopupEvent(bool confirm) {
		PurchasePopup3.confirmPopupEvent -= OnStoreConfirmPopupEvent;
		if(confirm) {
			SingletonMono<UnitPopup>.Instance.OnClickClose(false);
		}
	}
	
	public int GetNeedAmount() {
		// Reads the price from the amount label, so a non-numeric label makes int.Parse throw.
		return int.Parse(amount.text);
	}
	
	public void SetItem(CharacterData data) {
		characterData = data;
		SingletonMono<UIManager>.Instance.unitItems.Add(this);
		portrait.spriteName = data.unitPortrait;
		unitIcon1.spriteName = data.unitIcon1;
		unitIcon2.spriteName = data.unitIcon2;
		unitName.text = data.unitName;
		unitClass.text = data.unitClassName + "(" + data.unitTypeName + ")";
		
		UpdateItem();
	}
	
	public void UpdateItem() {
		if(characterData.purchased) {
			bonusAttackPower.gameObject.SetActive(true);
			totalAttackPower.gameObject.SetActive(true);
			bonusAttackPower.text = Locale.Text("Power") + ":" + characterData.GetTotalBattlePowerString();
			totalAttackPower.text = Locale.Text("Bonus Power") + ":" + characterData.GetBonusBattlePowerString();
		} else {
			bonusAttackPower.gameObject.SetActive(false);
			totalAttackPower.gameObject.SetActive(false);
		}
	}

	public void UpdateButton()
	{
		purchaseButton.gameObject.SetActive(false);
		setFormationButton.gameObject.SetActive(false);
		
		if(!characterData.purchased) {
			purchaseButton.gameObject.SetActive(true);
		} else {
			setFormationButton.gameObject.SetActive(true);
			bool empty = true;
			// Only open slots count, so a unit left in a closed slot still shows Assign Unit.
			for(int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
				SlotData slotData = Singleton<DataManager>.Instance.GetCharacterSlotData(i, true);
				if(slotData.isOpen == false) continue;
				if(slotData.allocatedUnitID == UnitID.Empty) continue;

				if(slotData.allocatedUnitID == characterData.unitID) {
					empty = false;
					break;
				}
			}

			if(!empty) {
				itemTitle.text = Locale.Text("Unassign Unit");
			} else {
				itemTitle.text = Locale.Text("Assign Unit");
			}
		}
	}
}
