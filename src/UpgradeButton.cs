/*
 * Shows and performs one stat upgrade for the selected character. UpdateLabel reads the stored
 * upgrade level and shows it one-based, with the gain to the next level, the current and next
 * values, and the cost. OnClickUpgrade charges gold, raises the level, refreshes the labels and
 * saves. Evade, Critical, Haste and Cooltime use capped float percentages; the other stats use
 * integers. Update re-runs the Attack and Spell Power labels every 30th frame so the bonus figure
 * stays current.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {
	public UpgradeType upgradeType;
	public UILabel title, level, detail;
	public AssetType needAssetType;
	public UILabel needAssetAmount;
	public UISprite icon;
	UIButton button;
	public UILabel upgradeLabel;

	// Use this for initialization
	void Start () {
		// Update does nothing until this lookup has found a UIButton.
		button = this.gameObject.GetComponent<UIButton>();

		if(upgradeLabel != null) {
			upgradeLabel.text = Locale.Text("Upgrade") + ":";
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!SingletonMono<GameManager>.Instance.loadDataComplete)
			return;

		// Refreshes only on every 30th frame, about twice a second at 60 fps.
		if(Time.frameCount % 30 != 0)
			return;

		if(button == null)
			return;

		UpdateAttackLabel();
	}

	/// <summary>
	/// Reads the cost back from the label, so the result only means something after UpdateLabel has
	/// run; non-numeric text makes int.Parse throw.
	/// </summary>
	public int GetNeedAmount() {
		return int.Parse(needAssetAmount.text);
	}

	string GetUpgradeTypeTitle() {
		switch(upgradeType) {
			case UpgradeType.Attack:
				return Locale.Text("Attack");

			case UpgradeType.SpellPower:
				return Locale.Text("Spell Power");

			case UpgradeType.MaxHP:
				return Locale.Text("Stamina");

			case UpgradeType.Defence:
				return Locale.Text("Defence");

			case UpgradeType.Evade:
				return Locale.Text("Evade");

			case UpgradeType.Critical:
				return Locale.Text("Critical");

			case UpgradeType.HPRegen:
				return Locale.Text("HP Regen");

			case UpgradeType.Haste:
				return Locale.Text("Attack Speed");

			case UpgradeType.Cooltime:
				return Locale.Text("Skill CoolTime");
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns an empty sprite name while no character data is selected; Attack picks a different
	/// icon for Mage characters.
	/// </summary>
	string GetUpgradeTypeIcon() {
		if(Singleton<DataManager>.Instance.GetCharacterData() == null)
			return string.Empty;

		switch(upgradeType) {
			case UpgradeType.Attack:
				if(Singleton<DataManager>.Instance.GetCharacterData().unitClass == UnitClass.Mage)
					return "Heavy Sword1_4";

				return "Windshot";

			case UpgradeType.SpellPower:
				return "Wand2_4";

			case UpgradeType.MaxHP:
				return "Heavy Armor_4";

			case UpgradeType.Defence:
				return "Shield2_4";

			case UpgradeType.Evade:
				return "Heavy Boots_4";

			case UpgradeType.Critical:
				return "Heavy Belt_4";

			case UpgradeType.HPRegen:
				return "herbs2_64";

			case UpgradeType.Haste:
				return "Leather Glove_4";

			case UpgradeType.Cooltime:
				return "Book_00";
		}

		return string.Empty;
	}

	public void UpdateIcon() {
		icon.spriteName = GetUpgradeTypeIcon();
	}

	public void UpdateLabel(bool check = true) {
		if(check && SingletonMono<UnitManager>.Instance.GetSelectedCharacter() == null)
			return;

		// Stored levels start at 0 and are shown from 1. For example, a stored 2 shows Level 3 and
		// previews the values for levels 3 and 4.
		int curLevel = Singleton<DataManager>.Instance.GetUpgradeLevel((int)upgradeType) + 1;
		int goalLevel = curLevel + 1;

		if(upgradeType == UpgradeType.Evade || upgradeType == UpgradeType.Critical || upgradeType == UpgradeType.Haste || upgradeType == UpgradeType.Cooltime) {
			float now = DataManager.GetLevelValueFloat(upgradeType, curLevel);

			float next = DataManager.GetLevelValueFloat(upgradeType, goalLevel);
			float gap = next - now;

			// At or past the cap, the detail shows only the cap value and the button is disabled.
			if(next >= DataManager.GetMaxValue(upgradeType)) {
				title.text = GetUpgradeTypeTitle();
				detail.text = DataManager.GetMaxValue(upgradeType) + "%";
				button.isEnabled = false;
			}
			else {
				title.text = GetUpgradeTypeTitle() + " +" + Util.ToString(gap) + "%";
				detail.text = Locale.Text("Now") + ":" + Util.ToString(now) + "%->" + Util.ToString(next) + "%";
			}
		}
		else {
			// Integer stats show the gap, so now 120 and next 135 give +15.
			int now = DataManager.GetLevelValue(upgradeType, curLevel);

			int next = DataManager.GetLevelValue(upgradeType, goalLevel);
			int gap = next - now;

			title.text = GetUpgradeTypeTitle() + " +" + gap.ToString();

			if(Singleton<DataManager>.Instance.GetCharacterData() == null)
				return;

			UnitType unitType = UnitType.Dealer;
			if(Singleton<DataManager>.Instance.GetCharacterData() != null && Singleton<DataManager>.Instance.GetCharacterData().allocatedUnit != null) {
				unitType = Singleton<DataManager>.Instance.GetCharacterData().allocatedUnit.unitType;
			}

			// Tankers show a bonus of twice bonusAttackPower, on MaxHP only; other units show
			// bonusAttackPower on Attack and Spell Power.
			if(unitType == UnitType.Tanker) {
				if(upgradeType == UpgradeType.MaxHP) {
					detail.text = Locale.Text("Now") + ":" + now.ToString() + " (+" + Singleton<DataManager>.Instance.GetCharacterData().bonusAttackPower * 2 + ")->" + next.ToString();
				}
				else {
					detail.text = Locale.Text("Now") + ":" + now.ToString() + "->" + next.ToString();
				}
			}
			else if(upgradeType == UpgradeType.Attack || upgradeType == UpgradeType.SpellPower) {
				detail.text = Locale.Text("Now") + ":" + now.ToString() + " (+" + Singleton<DataManager>.Instance.GetCharacterData().bonusAttackPower + ")->" + next.ToString();
			}
			else {
				detail.text = Locale.Text("Now") + ":" + now.ToString() + "->" + next.ToString();
			}
		}

		level.text = Locale.Text("Level") + ":" + curLevel.ToString();

		// The cost is looked up for the displayed level, the same amount OnClickUpgrade charges.
		needAssetAmount.text = DataManager.GetNeedAssetAmount(upgradeType, curLevel).ToString();
	}

	/// <summary>
	/// A trimmed copy of UpdateLabel's integer branch for Attack and Spell Power, run from Update.
	/// It rewrites the detail only for non-tankers and leaves the level and cost labels alone.
	/// </summary>
	void UpdateAttackLabel() {
		if(upgradeType != UpgradeType.Attack && upgradeType != UpgradeType.SpellPower)
			return;

		int curLevel = Singleton<DataManager>.Instance.GetUpgradeLevel((int)upgradeType) + 1;
		int goalLevel = curLevel + 1;

		int now = DataManager.GetLevelValue(upgradeType, curLevel);

		int next = DataManager.GetLevelValue(upgradeType, goalLevel);
		int gap = next - now;

		title.text = GetUpgradeTypeTitle() + " +" + gap.ToString();

		if(Singleton<DataManager>.Instance.GetCharacterData() == null)
			return;

		UnitType unitType = UnitType.Dealer;
		if(Singleton<DataManager>.Instance.GetCharacterData() != null && Singleton<DataManager>.Instance.GetCharacterData().allocatedUnit != null) {
			unitType = Singleton<DataManager>.Instance.GetCharacterData().allocatedUnit.unitType;
		}

		if(unitType != UnitType.Tanker) {
			detail.text = Locale.Text("Now") + ":" + now.ToString() + " (+" + Singleton<DataManager>.Instance.GetCharacterData().bonusAttackPower + ")->" + next.ToString();
		}
	}

	/// <summary>
	/// Passing paid as true skips the gold check and charge. Without enough gold, the purchase
	/// popup opens and the level is not raised.
	/// </summary>
	public void OnClickUpgrade(bool paid = false) {
		int curLevel = Singleton<DataManager>.Instance.GetUpgradeLevel((int)upgradeType) + 1;

		int requireAmount = DataManager.GetNeedAssetAmount(upgradeType, curLevel);

		if(!paid) {
			if(!Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Gold, requireAmount)) {
				SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, this);
				return;
			}

			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Gold, requireAmount);
		}

		Singleton<DataManager>.Instance.IncreaseUpgradeLevel(upgradeType);

		UpdateLabel();

		// Saves after the refresh so the new level persists.
		Singleton<DataManager>.Instance.SaveToPrefs();
	}
}
