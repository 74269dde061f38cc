using UnityEngine;

/// <summary>
/// One team slot below the battle: shows the slot's unit, or that it is empty or locked. A click
/// selects it for the stat and skill views; a locked slot is offered for jewels.
/// </summary>
public class CharacterButton : MonoBehaviour {
	public int index;
	public bool isSelected = false;
	public UISprite icon;
	public UILabel unitName;
	public UILabel addLabel;
	public GameObject close;
	public UILabel amount;
	public GameObject selectBorder;

	// Use this for initialization
	void Start () {
		Util.AddClickEventToUIManager(this.gameObject, "OnClickCharacterSlotButton");
		addLabel.text = Locale.Text("Add");
	}

	/// <summary>
	/// The selected slot (slot 0 when none is) is selected again, so the stat view follows its unit.
	/// </summary>
	public void InitButton(int index) {
		this.index = index;
		SetInfo();

		if(index == SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex()) {
			SetSelect(true);
		}
	}

	/// <summary>
	/// The close object marks a locked slot and holds its price; addLabel marks an open empty one.
	/// </summary>
	public void SetInfo() {
		SlotData sd = Singleton<DataManager>.Instance.GetCharacterSlotData(index);
		CharacterData cd = sd.isOpen ? GetCharacterData() : null;

		close.SetActive(!sd.isOpen);
		addLabel.gameObject.SetActive(sd.isOpen && cd == null);
		icon.gameObject.SetActive(cd != null);
		unitName.gameObject.SetActive(cd != null);

		if(cd != null) {
			icon.spriteName = cd.unitIcon;
			unitName.text = cd.unitName;
		}
	}

	public void SetSelect(bool select) {
		isSelected = select;
		selectBorder.SetActive(select);

		if(select) {
			SingletonMono<UIManager>.Instance.UpdateStatUpgradeButton(this);
		}
	}

	public void UpdateUnselected() {
		SetSelect(false);
	}

	/// <summary>
	/// A locked slot opens the jewel purchase; an open one is selected, and an empty one also opens
	/// the team popup on it.
	/// </summary>
	public void OnButtonClick() {
		SlotData sd = Singleton<DataManager>.Instance.GetCharacterSlotData(index);

		if(!sd.isOpen) {
			SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
			return;
		}

		SingletonMono<UIManager>.Instance.SetSelectCharacterButton(this);

		if(sd.allocatedUnitID == UnitID.Empty) {
			SingletonMono<UIManager>.Instance.OnClickTeamButton();
		}
	}

	public CharacterData GetCharacterData() {
		return Singleton<DataManager>.Instance.GetCharacterData(index);
	}

	/// <summary>
	/// The slot's jewel price is read back from the label, so the label must hold an integer.
	/// </summary>
	public int GetNeedAmount() {
		return int.Parse(amount.text);
	}

	/// <summary>
	/// Called by PurchasePopup2 once the jewels are paid.
	/// </summary>
	public void SetOpen() {
		Singleton<DataManager>.Instance.GetCharacterSlotData(index).SetOpen(true);
		Singleton<DataManager>.Instance.userData.SetNeedToSave();
		SetInfo();
	}
}
