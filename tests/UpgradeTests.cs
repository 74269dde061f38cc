/*
 * Tests stat upgrades bought with gold, skills bought with jewels, and the popups used when the
 * money falls short. When gold is short, the missing amount is offered for jewels. When jewels are
 * short too, the shop offer opens instead. Each test starts a new player and checks assets through
 * DataManager and labels through their UI paths.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Stat upgrades for gold, skills for jewels, and the purchase popups they fall back on.
/// </summary>
public class UpgradeTests : GameRun {
	const string Stat = "UI Root/Panels/Stat/";
	const string Skill = "UI Root/Panels/Skill/Items/Grid/Item0/PurchaseButton";
	const string Purchase2 = "UI Root/Popup/PopupPurchase2/Popup/";

	[Fact]
	public void GoldRaisesTheSelectedUnitsStatByClass() {
		StartGame();
		// Upgrade2's title follows the selected unit's class; for the starting unit it is Attack
		// Speed.
		Assert.StartsWith("Attack Speed", Text(Stat + "Upgrade2/Title"));
		Click(Stat + "Upgrade0");
		Click(Stat + "Upgrade2");
		// The two upgrades cost 150 gold together, and each raises its stat to level 1. Upgrade0
		// then shows level 2 and a price of 100.
		Assert.Equal(Global.INIT_GOLD - 50 - 100, Data.GetAsset(AssetType.Gold));
		Assert.Equal(1, Data.GetCharacterData().UpgradeLevel[(int)UpgradeType.Attack]);
		Assert.Equal(1, Data.GetCharacterData().UpgradeLevel[(int)UpgradeType.Haste]);
		Assert.Equal("Level:2", Text(Stat + "Upgrade0/Level"));
		Assert.Equal("100", Text(Stat + "Upgrade0/Price"));
	}

	[Theory]
	[InlineData(50, 1)]
	[InlineData(2, 0)]
	public void TooLittleGoldIsMadeUpWithJewelsElseTheShopIsOffered(int jewels, int level) {
		StartGame();
		// This leaves 20 gold, 30 short of the upgrade, and the 30 are offered for 3 jewels. With
		// 50 jewels the upgrade is bought, leaving 0 gold and 47 jewels. With 2 jewels the shop
		// offer opens and the 20 gold stay.
		Data.ConsumeAsset(AssetType.Gold, Global.INIT_GOLD - 20);
		Data.ConsumeAsset(AssetType.Jewel, Global.INIT_JEWEL - jewels);
		Click(Stat + "Upgrade0");
		Assert.Equal("Do you want to buy 30 gold?", Text(Purchase2 + "Content"));
		Assert.Equal("3", Text(Purchase2 + "Amount"));
		Click(Purchase2 + "Purchase");
		EngineHost.RunFor(0.5f);
		Assert.Equal(level, Data.GetCharacterData().UpgradeLevel[(int)UpgradeType.Attack]);
		if (level == 1) {
			Assert.Equal(0, Data.GetAsset(AssetType.Gold));
			Assert.Equal(jewels - 3, Data.GetAsset(AssetType.Jewel));
			return;
		}
		Assert.Equal(20, Data.GetAsset(AssetType.Gold));
		Click("UI Root/Popup/PopupPurchase3/Popup/Store");
		EngineHost.RunFor(0.5f);
		Assert.False(Shown("UI Root/Popup/PopupPurchase3/Popup"));
		Assert.True(Shown("UI Root/Panels/Store/Item0"));
		Assert.False(Shown(Stat + "Upgrade0"));
	}

	[Fact]
	public void JewelsLearnAndUpgradeASkillWhoseSlotCountsDown() {
		StartGame();
		// Learning skill 0 costs the 100 jewels shown in Amount, and the button then reads
		// Upgrade.
		Data.IncreaseAsset(AssetType.Jewel, 150);
		Click("UI Root/Tabs/Skill");
		EngineHost.RunFor(0.2f);
		Assert.Equal("Learn", Text(Skill + "/Label"));
		Click(Skill);
		Assert.Equal("100", Text(Purchase2 + "Amount"));
		Click(Purchase2 + "Purchase");
		EngineHost.RunFor(0.5f);
		SkillDataInfo skill = Data.GetSelectedCharacterSkillList()[0];
		Assert.Equal(1, skill.level);
		Assert.Equal(100, Data.GetAsset(AssetType.Jewel));
		Assert.Equal("Upgrade", Text(Skill + "/Label"));

		// After 2 seconds the cooldown shown has dropped by 1 to 3, which allows for rounding of
		// the whole-second label.
		int left = int.Parse(Text("UI Root/SkillSlots/Item0/Cooltime"));
		EngineHost.RunFor(2);
		Assert.InRange(int.Parse(Text("UI Root/SkillSlots/Item0/Cooltime")), left - 3, left - 1);

		// The upgrade price is read from the button. The purchase takes effect at once, with no
		// frames run.
		int price = int.Parse(Text(Skill + "/Amount"));
		Click(Skill);
		Click(Purchase2 + "Purchase");
		Assert.Equal(2, skill.level);
		Assert.Equal(100 - price, Data.GetAsset(AssetType.Jewel));
	}

	[Theory]
	[InlineData("UI Root/Tabs/Skill", Skill)]
	[InlineData("UI Root/BtnTeam", "UI Root/Popup/PopupUnit/Popup/Units/Item1/PurchaseButton")]
	public void TooFewJewelsForASkillOrAUnitOfferTheShop(string open, string button) {
		StartGame();
		Click(open);
		EngineHost.RunFor(0.5f);
		Click(button);
		Click(Purchase2 + "Purchase");
		EngineHost.RunFor(0.5f);
		// A new player cannot pay for either item, so the shop offer opens and neither the skill
		// level nor the unit's purchased flag changes.
		Assert.True(Shown("UI Root/Popup/PopupPurchase3/Popup/Store"));
		Assert.Equal(Global.INIT_JEWEL, Data.GetAsset(AssetType.Jewel));
		Assert.Equal(0, Data.GetSelectedCharacterSkillList()[0].level);
		Assert.False(Find<UIManager>().unitItems[1].characterData.purchased);
	}
}
