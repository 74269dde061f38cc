/*
 * Lists one skill for learning or upgrading. SetSkillData stores the data and fills the row, and
 * OnClickUpgrade hands this button to the Purchase2 popup. That popup then calls back into
 * GetNeedAmount for the price and DoPurchase once jewels are paid. DoPurchase raises the level and
 * redraws both this row and the battle skill slots.
 */
using UnityEngine;

public class SkillItemButton : MonoBehaviour {
	public UISprite icon;
	public UILabel title;
	public UILabel damage;
	public UILabel cooltime;
	public UISprite setAuto;
	public UILabel buttonLabel;
	public UILabel amount;
	
	public SkillDataInfo skillData;
	
	public UILabel upgradeLabel;
	
	// Use this for initialization
	void Start () {
		Util.AddClickEventToUIManager(this.gameObject, "OnClickSkillItem");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetSkillData(SkillDataInfo data) {
		skillData = data;
		UpdateItem();
	}
	
	public void UpdateItem() {
		icon.spriteName = skillData.detailInfo.icon;
		title.text = skillData.detailInfo.title;
		damage.text = skillData.detailInfo.valueText;
		cooltime.text = skillData.detailInfo.coolTime;
		
		// At level 0 the button offers Learn; any higher level offers Upgrade.
		if(skillData.level == 0) {
			buttonLabel.text = Locale.Text("Learn");
		} else {
			buttonLabel.text = Locale.Text("Upgrade");
		}
		
		amount.text = skillData.detailInfo.needAmount.ToString();
	}
	
	public int GetNeedAmount() {
		// The price is read back from the label, so UpdateItem must have run first; a non-numeric
		// label makes int.Parse throw FormatException.
		return int.Parse(amount.text);
	}
	
	public void OnClickUpgrade() {
		SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
	}
	
	public void DoPurchase() {
		skillData.IncreaseLevel();
		UpdateItem();
		SingletonMono<UIManager>.Instance.UpdateSkillSlot();
	}
	
	void OnStoreConfirmPopupEvent(bool confirm) {
		Util.SetLayer(this.transform, LayerType.Popup);
		PurchasePopup3.confirmPopupEvent -= OnStoreConfirmPopupEvent;
		if(confirm) {
			SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Store);
		}
	}
}
