/*
 * Tests the store, the free-charge ad buttons, billing through GoogleIAB's test hooks, and hearts
 * coming back over time. Owned purchases are put into GoogleIAB's static list before the game
 * starts or queries its inventory. The game then pays for or takes back jewels according to each
 * purchase's state and payload. Dispose empties that list because it outlives the engine reset.
 * Shop items are bought through the Store tab. The ad cooldowns depend on times saved in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// The store, the free charge by ad, the hearts coming back.
/// </summary>
public class StoreTests : GameRun, IDisposable {
	const string store = "UI Root/Panels/Store/";
	const string jewelAd = "UI Root/Panels/FreeCharge/Jewel/Button";

	/// <summary>
	/// The default payload is the one the game pays for; a purchase with another payload changes
	/// nothing.
	/// </summary>
	static void Own(string sku, GooglePurchase.GooglePurchaseState state, string payload = "miniwarrior") {
		GoogleIAB.AddOwnedPurchaseForTest(new GooglePurchase { productId = sku, purchaseState = state, developerPayload = payload });
	}

	static void ClickStoreItem(int i) {
		Click("UI Root/Tabs/Store");
		Click(store + "Item" + i);
		// 0.6 seconds gives the purchase and the panel updates time to settle.
		EngineHost.RunFor(0.6f);
	}

	// The billing stand-in lives as long as the process: a refunded purchase left there would reach the next test.
	public new void Dispose() {
		((List<GooglePurchase>)typeof(GoogleIAB).GetField("owned", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		base.Dispose();
	}

	[Fact]
	public void StartPaysAnOwnedPurchaseAndTheStoreSellsGoldAndAHeartForJewels() {
		// The purchase is owned before the start, so the inventory query made while loading pays
		// it: 1050 jewels for the JEWEL1000 pack.
		Own(IAPManager.JEWEL1000, GooglePurchase.GooglePurchaseState.Purchased);
		StartGame();
		EngineHost.RunFor(0.6f);
		Assert.Equal((Global.INIT_JEWEL + 1050).ToString(), SingletonMono<UIManager>.Instance.jewelText.text);

		User.ConsumeAsset(AssetType.Heart, 1);
		ClickStoreItem(8);
		// Item 8 trades 1000 jewels for 10000 gold, and item 9 trades 100 jewels for one heart.
		// The heart refills the one spent above, back to 5/5, and jewels end at INIT_JEWEL + 1050
		// - 1000 - 100.
		ClickStoreItem(9);
		Assert.Equal(Global.INIT_GOLD + 10000, User.gold);
		Assert.Equal(Global.INIT_JEWEL + 1050 - 1000 - 100, User.jewel);
		Assert.Equal("5/5", SingletonMono<UIManager>.Instance.heartText.text);
		Assert.Equal((Global.INIT_GOLD + 10000).ToString(), SingletonMono<UIManager>.Instance.goldText.text);

		// Consumed: the next query pays nothing.
		SingletonMono<IAPManager>.Instance.QueryInventory();
		Assert.Equal(0, User.jewel);
	}

	[Fact]
	public void TooFewJewelsShowThePopupAndTakeNothing() {
		StartGame();
		ClickStoreItem(9);
		// Item 9 needs more jewels than a new player has, so the popup opens and gold, jewels and
		// hearts stay as they were.
		Assert.True(GameObject.Find("UI Root/Popup/PopupConfirm/Popup").activeInHierarchy);
		Assert.Equal(Locale.Text("Not enough jewel."), Text("UI Root/Popup/PopupConfirm/Popup/Content"));
		Assert.Equal(Global.INIT_JEWEL, User.jewel);
		Assert.Equal(Global.INIT_GOLD, User.gold);
		Assert.Equal(Global.MAX_HEART, User.heart);
	}

	[Fact]
	public void AJewelPackGoesToBillingWhichLeavesItUnpaid() {
		StartGame();
		ClickStoreItem(6);
		// The billing hook logs the product and leaves it unpaid, so the later query finds nothing
		// to pay.
		Assert.Contains("GoogleIAB: purchaseProduct jewel20000: unpaid", log.ToString());
		SingletonMono<IAPManager>.Instance.QueryInventory();
		Assert.Equal(Global.INIT_JEWEL, User.jewel);
		Assert.False(GameObject.Find("UI Root/Popup/PopupConfirm/Popup").activeInHierarchy);
	}

	[Theory]
	[InlineData(GooglePurchase.GooglePurchaseState.Refunded, "miniwarrior", -110)]
	[InlineData(GooglePurchase.GooglePurchaseState.Canceled, "miniwarrior", -110)]
	[InlineData(GooglePurchase.GooglePurchaseState.Purchased, "other game", 0)]
	public void TheInventoryQueryTakesBackRefundedOrCancelledAndPaysOnlyItsOwn(GooglePurchase.GooglePurchaseState state, string payload, int change) {
		StartGame();
		// The purchase becomes owned after loading, so only the menu's Inventory button queries
		// it. A refunded or cancelled JEWEL100 takes 110 jewels back; a purchased one with another
		// payload changes nothing.
		Own(IAPManager.JEWEL100, state, payload);
		Click("UI Root/BtnMenu");
		EngineHost.RunFor(0.5f);
		Click("UI Root/Popup/PopupMenu/Popup/Inventory");
		Assert.Equal(Global.INIT_JEWEL + change, User.jewel);
	}

	[Fact]
	public void AnAdPaysThenItsButtonWaitsOutTheDelay() {
		StartGame();
		Click("UI Root/Tabs/FreeCharge");
		Click(jewelAd);
		Click("UI Root/Panels/FreeCharge/Gold/Button");
		EngineHost.RunFor(0.6f);
		Assert.Equal(Global.INIT_JEWEL + 30, User.jewel);
		Assert.Equal(Global.INIT_GOLD + 300, User.gold);
		// Either text is accepted because a second may pass before the label is read.
		Assert.Matches("^(5m 0s|4m 59s)$", Text(jewelAd + "/Label"));
		Assert.False(GameObject.Find(jewelAd).GetComponent<UIButton>().isEnabled);

		// A second click during the delay pays nothing.
		Click(jewelAd);
		EngineHost.RunFor(0.6f);
		Assert.Equal(Global.INIT_JEWEL + 30, User.jewel);
	}

	[Theory]
	[InlineData(Global.AD_SHOW_DELAY_TIME - 2, false)]
	[InlineData(Global.AD_SHOW_DELAY_TIME + 1, true)]
	public void TheAdButtonComesBackOnlyAfterTheDelay(int secondsAgo, bool enabled) {
		StartGame();
		Click("UI Root/Tabs/FreeCharge");
		Click(jewelAd);
		// ADTIME0 is set to secondsAgo before now. Two seconds short of the delay leaves the
		// button disabled with 1s or 2s shown. One second past the delay enables it and shows
		// "Show AD".
		PlayerPrefs.SetString("ADTIME0", DateTime.Now.AddSeconds(-secondsAgo).ToString("yyyy-MM-dd HH:mm:ss"));
		EngineHost.RunFor(0.6f);
		Assert.Equal(enabled, GameObject.Find(jewelAd).GetComponent<UIButton>().isEnabled);
		Assert.Matches(enabled ? "^Show AD$" : "^[12]s$", Text(jewelAd + "/Label"));
	}

	[Fact]
	public void HeartsComeBackOneEvery120SecondsWithTheTimeLeftShown() {
		StartGame();
		Click("UI Root/BtnMenu");
		// Spending two hearts leaves three. The first comes back after 120 seconds and shows as 2m
		// half a second in.
		User.ConsumeAsset(AssetType.Heart, 2);
		EngineHost.RunFor(0.5f);
		Assert.Equal("2m", Text("UI Root/Heart/Time"));

		EngineHost.RunFor(90f);
		// After 90.5 seconds the timer shows 30s. Thirty seconds later one heart is back, at 4/5.
		Assert.Equal("30s", Text("UI Root/Heart/Time"));
		EngineHost.RunFor(30f);
		Assert.Equal(Global.MAX_HEART - 1, User.heart);
		Assert.Equal("4/5", SingletonMono<UIManager>.Instance.heartText.text);

		EngineHost.RunFor(120f);
		// After another 120 seconds the last heart is back and the timer is hidden. A further 120
		// seconds adds nothing past MAX_HEART.
		Assert.Equal(Global.MAX_HEART, User.heart);
		Assert.False(GameObject.Find("UI Root/Heart/Time").activeSelf);
		EngineHost.RunFor(120f);
		Assert.Equal(Global.MAX_HEART, User.heart);
	}
}
