/*
 * Tests the game-over popup, the team popup with its slot buttons, and the back key, all through
 * clicks, a simulated mouse press and the Escape key. WipeOut starts a stage the team cannot
 * survive and waits for the game-over popup. The restart, revive and purchase paths are then
 * driven from that popup. Team changes take effect after the popup closes and the battle restarts,
 * so the tests run 1.5 seconds after Close before checking the units on the field.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game-over popup, the team popup with the slot buttons, the back key.
/// </summary>
public class TeamTests : GameRun {
	const string Team = "UI Root/Popup/PopupUnit/Popup/";
	const string Confirm = "UI Root/Popup/PopupConfirm/Popup/";
	const string GameOver = "UI Root/Popup/PopupGameOver/Popup/";

	/// <summary>
	/// Finds the units among UnitManager's children and keeps those of the given team.
	/// </summary>
	static Unit[] Units(UnitTeam team) {
		return System.Array.FindAll(Find<UnitManager>().GetComponentsInChildren<Unit>(), u => u.unitTeam == team);
	}

	// The mouse held over the object where the UI camera sees it, as the player's press does.
	static void Press(string path) {
		// Turns the object's world position into screen pixels for the orthographic UI camera.
		// orthographicSize is half the view height in world units, so 2 * size / Screen.height is
		// world units per pixel. The offset from the camera is divided by that and moved to the
		// screen centre. For example, with size 1 and height 640 there are 320 pixels per unit, so
		// an object 0.5 above the camera lands at y 480.
		Camera cam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		Vector3 p = (GameObject.Find(path).transform.position - cam.transform.position) / (2 * cam.orthographicSize / Screen.height) + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		// The button is held for half a second before release; the long-press test below relies on
		// this hold.
		EngineHost.SetMouse(p, true);
		EngineHost.RunFor(0.5f);
		EngineHost.SetMouse(p, false);
		EngineHost.RunFor(0.5f);
	}

	static void Back() {
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFor(0.5f);
	}

	// A stage far above the team's strength, so the enemies wipe it out themselves.
	void WipeOut() {
		// The stage is set, then DoRestart starts the battle there. The popup can take up to 30
		// seconds to appear.
		Data.userData.SetCurrentStage(300);
		SingletonMono<GameManager>.Instance.DoRestart();
		Assert.True(EngineHost.RunUntil(() => Shown(GameOver + "Restart"), 30));
	}

	[Theory]
	[InlineData("Restart", 300, 4)]
	[InlineData("Revive", 1, 5)]
	public void WipedOutTeamGoesBackIntoBattle(string button, int stage, int hearts) {
		StartGame();
		WipeOut();
		Assert.Equal("Start again from the 300th stage", Text(GameOver + "Restart/Label"));
		// Back does not close the game-over popup.
		Back();
		Assert.True(Shown(GameOver + "Restart"));

		// Restart keeps stage 300 and costs one heart, from 5 to 4. Revive goes back to stage 1
		// and leaves the 5 hearts.
		Click(GameOver + button);
		EngineHost.RunFor(0.5f);
		Assert.False(Shown(GameOver + "Restart"));
		Assert.Equal(stage, SingletonMono<GameManager>.Instance.stage);
		Assert.Equal(hearts, Data.GetAsset(AssetType.Heart));
		Assert.True(System.Array.TrueForAll(Units(UnitTeam.Ally), u => u.IsAlive()));
		Assert.False(SingletonMono<GameManager>.Instance.isGameOver);
	}

	[Theory]
	[InlineData(false, 300)]
	[InlineData(true, 1)]
	public void AutoRestartOrReviveWhenTheCountRunsOut(bool autoRevive, int stage) {
		StartGame();
		if (autoRevive) Data.SetAutoRevive();
		WipeOut();
		// The count starts at 30 and the wait allows 35 seconds. When it runs out, the game
		// restarts at stage 300, or with auto revive goes back to stage 1.
		Assert.Equal("30", Text(GameOver + "Count"));
		Assert.True(EngineHost.RunUntil(() => !Shown(GameOver + "Restart"), 35));
		Assert.Equal(stage, SingletonMono<GameManager>.Instance.stage);
	}

	[Fact]
	public void WithoutHeartsRestartSellsOneForJewelsElseOffersTheShop() {
		StartGame();
		// With no hearts, Restart offers one for 100 jewels. A new player cannot pay, so Purchase
		// opens the shop offer, and its Store button shows the store while the game-over popup
		// stays open.
		Data.ConsumeAsset(AssetType.Heart, Global.MAX_HEART);
		WipeOut();
		Click(GameOver + "Restart");
		Assert.Equal("100", Text("UI Root/Popup/PopupPurchase2/Popup/Amount"));
		Click("UI Root/Popup/PopupPurchase2/Popup/Purchase");
		EngineHost.RunFor(0.5f);
		Click("UI Root/Popup/PopupPurchase3/Popup/Store");
		EngineHost.RunFor(0.5f);
		Assert.True(Shown("UI Root/Panels/Store"));
		Assert.True(Shown(GameOver + "Restart"));

		// With 100 more jewels the heart is bought, so jewels go back to INIT_JEWEL and hearts to
		// 1. The next Restart spends that heart, down to 0, and ends the game over.
		Data.IncreaseAsset(AssetType.Jewel, 100);
		Click(GameOver + "Restart");
		Click("UI Root/Popup/PopupPurchase2/Popup/Purchase");
		EngineHost.RunFor(0.5f);
		Assert.Equal(1, Data.GetAsset(AssetType.Heart));
		Assert.Equal(Global.INIT_JEWEL, Data.GetAsset(AssetType.Jewel));
		Click(GameOver + "Restart");
		Assert.Equal(0, Data.GetAsset(AssetType.Heart));
		Assert.False(SingletonMono<GameManager>.Instance.isGameOver);
	}

	[Fact]
	public void TeamPopupHiresAssignsWithConfirmationAndRestarts() {
		StartGame();
		Data.IncreaseAsset(AssetType.Jewel, 150);
		Data.userData.characterSlot[1].SetOpen(true);
		Click("UI Root/BtnTeam");
		EngineHost.RunFor(0.5f);
		Click(Team + "Units/Item1/PurchaseButton");
		Click("UI Root/Popup/PopupPurchase2/Popup/Purchase");
		EngineHost.RunFor(0.5f);
		Assert.Equal(100, Data.GetAsset(AssetType.Jewel));
		Assert.Equal("Assign Unit", Text(Team + "Units/Item1/FormationButton/Title"));

		// Into the empty slot 1 and out again; after a restart, over the archer of slot 0, selected when asked.
		Click(Team + "Slots/Slot1");
		// With empty slot 1 selected, the first click assigns the unit without a question. The
		// second click on the same unit asks to unassign.
		Click(Team + "Units/Item1/FormationButton");
		Click(Team + "Units/Item1/FormationButton");
		Assert.Equal("Do you want to unassign?", Text(Confirm + "Content"));
		Click(Confirm + "Confirm");
		EngineHost.RunFor(0.5f);
		Click(Team + "Close");
		EngineHost.RunFor(1.5f);
		Click("UI Root/BtnTeam");
		EngineHost.RunFor(0.5f);
		// Slot 0 holds the archer, so assigning there asks for confirmation and replaces it.
		// Afterwards slot 0 holds the hired unit, slot 1 is empty, and the unit leads the allies
		// on the field.
		Click(Team + "Slots/Slot0");
		Click(Team + "Units/Item1/FormationButton");
		Assert.Equal("Do you want to assign?", Text(Confirm + "Content"));
		Click(Confirm + "Confirm");
		EngineHost.RunFor(0.5f);
		Click(Team + "Close");
		EngineHost.RunFor(1.5f);
		CharacterData hired = Find<UIManager>().unitItems[1].characterData;
		Assert.Equal(hired.unitID, Data.GetCharacterSlotData(0).allocatedUnitID);
		Assert.Equal(UnitID.Empty, Data.GetCharacterSlotData(1).allocatedUnitID);
		Assert.Equal(hired.unitID, Units(UnitTeam.Ally)[0].unitID);
		Assert.Equal(hired.unitName, Text("UI Root/Characters/Slot0/Name"));
	}

	[Theory]
	[InlineData("Confirm", UnitID.Empty)]
	[InlineData("Close", UnitID.ARCHER)]
	public void LongPressBuysALockedSlotAndFreesAFilledOne(string answer, UnitID left) {
		StartGame();
		Click("UI Root/BtnTeam");
		EngineHost.RunFor(0.5f);
		// A long press on locked slot 1 offers it for 50 jewels. After the purchase the slot is
		// open and no jewels are left.
		Press(Team + "Slots/Slot1");
		Assert.Equal("50", Text("UI Root/Popup/PopupPurchase2/Popup/Amount"));
		Click("UI Root/Popup/PopupPurchase2/Popup/Purchase");
		EngineHost.RunFor(0.5f);
		Assert.True(Data.GetCharacterSlotData(1).isOpen);
		Assert.Equal(0, Data.GetAsset(AssetType.Jewel));

		// A long press on the filled slot 0 asks to unassign. Confirm empties it; Close keeps the
		// archer.
		Press(Team + "Slots/Slot0");
		Assert.Equal("Do you want to unassign?", Text(Confirm + "Content"));
		Click(Confirm + answer);
		EngineHost.RunFor(0.5f);
		Assert.Equal(left, Data.GetCharacterSlotData(0).allocatedUnitID);
	}

	[Fact]
	public void ClosingWithEverySlotEmptyIsRefused() {
		StartGame();
		Click("UI Root/BtnTeam");
		EngineHost.RunFor(0.5f);
		// Unassigning the only unit, Item0, leaves every slot empty. Close is then refused until a
		// unit is assigned again, after which exactly one ally stands on the field.
		Click(Team + "Units/Item0/FormationButton");
		Click(Confirm + "Confirm");
		EngineHost.RunFor(0.5f);
		Assert.True(Data.CheckAllSlotEmpty());

		Click(Team + "Close");
		EngineHost.RunFor(0.5f);
		Assert.Equal("You should assign on the slot at least one more unit.", Text(Confirm + "Content"));
		Click(Confirm + "Close");
		EngineHost.RunFor(0.5f);
		Assert.True(Shown(Team + "Close"));

		Click(Team + "Units/Item0/FormationButton");
		Click(Team + "Close");
		EngineHost.RunFor(0.5f);
		Assert.False(Shown(Team + "Close"));
		Assert.Single(Units(UnitTeam.Ally));
	}

	[Fact]
	public void SlotButtonsSelectWhoseStatsAreShown() {
		StartGame();
		// The first Melee-class unit is put into slot 1. DoRestart and InitCharacterSlotButton
		// rebuild the slot buttons. Slot 1 then shows Defence in Upgrade2, while slot 0's unit
		// shows Attack Speed, and locked slot 2 asks to be bought.
		CharacterData warrior = Data.userData.characterDataList.Find(c => c.unitClass == UnitClass.Melee);
		warrior.purchased = true;
		Data.userData.characterSlot[1].SetOpen(true);
		Data.userData.characterSlot[1].SetAllocateUnitID(warrior.unitID);
		SingletonMono<GameManager>.Instance.DoRestart();
		Find<UIManager>().InitCharacterSlotButton();

		Click("UI Root/Characters/Slot1");
		Assert.StartsWith("Defence", Text("UI Root/Panels/Stat/Upgrade2/Title"));
		Click("UI Root/Characters/Slot0");
		Assert.StartsWith("Attack Speed", Text("UI Root/Panels/Stat/Upgrade2/Title"));
		Assert.True(Find<UIManager>().characterButtons[0].isSelected);
		Assert.False(Find<UIManager>().characterButtons[1].isSelected);
		Click("UI Root/Characters/Slot2");
		Assert.Equal("Do you want to buy the slot?", Text("UI Root/Popup/PopupPurchase2/Popup/Content"));
	}

	[Fact]
	public void BackClosesTheFrontPopupOrAsksToQuitAndQuittingSaves() {
		StartGame();
		// The Upgrade0 click spends 50 gold, which the saved file checked below must show.
		Click("UI Root/Panels/Stat/Upgrade0");
		Click("UI Root/BtnTeam");
		EngineHost.RunFor(0.5f);
		Click(Team + "Units/Item1/PurchaseButton");
		Back();
		Assert.False(Shown("UI Root/Popup/PopupPurchase2/Popup"));
		Assert.True(Shown(Team + "Close"));
		// Each Back closes the front popup first: the purchase popup, then the team popup. Only
		// after that does it ask to quit, and Close on that question keeps the game running.
		Back();
		Assert.False(Shown(Team + "Close"));

		Back();
		Assert.Equal("Do you want to quit?", Text(Confirm + "Content"));
		Click(Confirm + "Close");
		EngineHost.RunFor(3);
		Assert.False(EngineHost.quitRequested);
		Back();
		Click(Confirm + "Confirm");
		Assert.True(EngineHost.RunUntil(() => EngineHost.quitRequested, 5));
		// Quitting saves to users.json, where Gold is written as the quoted number INIT_GOLD - 50.
		Assert.Contains("\"Gold\":\"" + (Global.INIT_GOLD - 50) + "\"", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "users.json")));
	}
}
