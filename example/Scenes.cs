// The game's two scenes and its prefabs, as the editor holds them: objects, components, references, values and click delegates.
using System;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// This is one price per team slot, indexed by slot, so it needs at least
	/// Global.MAX_CHARACTER_SLOT entries. Each entry is written into the slot's Price label, and
	/// CharacterButton.GetNeedAmount reads it back with int.Parse, so every entry must be an
	/// integer string.
	/// </summary>
	static readonly string[] slotPrices = { "0", "50", "100", "200", "300", "500", "700", "1000" };
	/// <summary>
	/// These are parallel to jewelPackTotals: entry i becomes store item i's amount and
	/// totalAmount. For example, item 1 gets an amount of 1000 and a totalAmount of 1050.
	/// </summary>
	static readonly int[] jewelPacks = { 100, 1000, 3000, 5000, 10000, 15000, 20000 };
	static readonly int[] jewelPackTotals = { 110, 1050, 3300, 6000, 13000, 21000, 30000 };
	/// <summary>
	/// This is written into the Amount label of every UnitItem made from the prefab.
	/// </summary>
	const string unitPrice = "100";
	/// <summary>
	/// Each name becomes an AudioClip that carries only that name, added to SoundManager.clips in
	/// this order.
	/// </summary>
	static readonly string[] sounds = { "bgm", "birds1", "birds2", "birds3", "bell", "timer", "gamestart", "victory", "lose", "gameover", "button" };

	/// <summary>
	/// Scenes are registered by index and prefabs by resource path; each one is a factory that
	/// builds the objects when asked.
	/// </summary>
	public static void Register() {
		EngineHost.RegisterScene(0, StartScene);
		EngineHost.RegisterScene(1, MainScene);
		EngineHost.RegisterPrefab("Prefabs/UI/PopupSystem", PopupSystemPrefab);
		EngineHost.RegisterPrefab("Prefabs/UI/UnitItem", UnitItemPrefab);
		EngineHost.RegisterPrefab("Prefabs/UI/BtnUseSkill", BtnUseSkillPrefab);
		EngineHost.RegisterPrefab("Prefabs/UI/SkillItem", SkillItemPrefab);
		EngineHost.RegisterPrefab("Prefabs/Unit/Unit", UnitPrefab);
		EngineHost.RegisterPrefab("Prefabs/Unit/Damage", DamagePrefab);
		EngineHost.RegisterPrefab("Prefabs/Bullet/Bullet", BulletPrefab);
		// Every SkillType except None, and every EffectType, gets a prefab at
		// "Prefabs/Effect/<name>". Each foreach iteration has its own name variable, so each
		// lambda builds the effect it was registered for.
		foreach (string name in Enum.GetNames(typeof(SkillType))) {
			if (name != "None") EngineHost.RegisterPrefab("Prefabs/Effect/" + name, () => EffectPrefab(name));
		}
		foreach (string name in Enum.GetNames(typeof(EffectType))) EngineHost.RegisterPrefab("Prefabs/Effect/" + name, () => EffectPrefab(name));
	}

	#region Scene 0
	static void StartScene() {
		GameObject root = UIRoot();
		// With a null parent, Make leaves each root inactive. Show at the end wakes them with
		// their fields already set.
		StartManager start = Add<StartManager>("StartManager", null);
		start.progress = Add<UIProgressBar>("Progress Bar", root.transform);
		start.loading = Make("Loading", root.transform);
		Label("Label", start.loading.transform, "Loading...");
		// SoundManager keeps its object through scene loads, and with it the server link and the sign-in made here.
		GameObject kept = Make("GlobalManagers", null, typeof(SoundManager), typeof(WWWManager), typeof(GPGSManager));
		foreach (string sound in sounds) kept.GetComponent<SoundManager>().clips.Add(new AudioClip { name = sound });
		// The three roots are activated only after every reference above is in place.
		Show(root);
		Show(start.gameObject);
		Show(kept);
	}
	#endregion

	#region Scene 1
	/// <summary>
	/// Popups must run before Hud, because Hud's menu button reads ui.menuPopup, which Popups sets.
	/// </summary>
	static void MainScene() {
		GameObject root = UIRoot();
		UIManager ui = root.AddComponent<UIManager>();
		// All three fields get the same curve instance, a straight line from (0,0) to (1,1).
		ui.updateAssetCurve = ui.animationOpenCurve = ui.animationCloseCurve = Curve();
		Popups(ui, Make("Popup", root.transform).transform);
		Hud(ui, root.transform);
		Menus(ui, root.transform);
		PvPScreen(ui, root.transform);
		Equipment(root.transform);

		GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(FPSDisplay));
		// The tag lets Camera.main find this camera.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);

		GameObject field = Make("Field", null);
		GameObject weather = Make("Weather", field.transform);
		// The weather objects start hidden.
		ui.fog = Hide(Make("Fog", weather.transform));
		ui.snow = Hide(Make("Snow", weather.transform));
		ui.flyingEmber = Hide(Make("FlyingEmber", weather.transform));
		ui.fallingLeaves = Hide(Make("FallingLeaves", weather.transform));

		GameObject managers = Make("Managers", null);
		foreach (Type type in new[] { typeof(GameManager), typeof(UnitManager), typeof(BulletManager), typeof(EffectManager), typeof(CombatTextManager),
			typeof(SkillManager), typeof(IAPManager), typeof(AdsManager), typeof(DeviceManager) }) Make(type.Name, managers.transform, type);
		// Managers is still inactive here, so the true argument is needed for the search to reach
		// components in an inactive hierarchy.
		managers.GetComponentInChildren<BulletManager>(true).bulletContainer = Make("Bullets", field.transform);
		managers.GetComponentInChildren<EffectManager>(true).effectContainer = Make("Effects", field.transform);

		Show(root);
		Show(cam);
		Show(field);
		Show(managers);
	}

	// The popups under UI Root/Popup, closed; the order is the order in which they take focus back.
	static void Popups(UIManager ui, Transform parent) {
		// Popup returns the inner content object, and the rest of the popup is built under it.
		Transform p = Popup("PopupReward", parent);
		ui.rewardContent = Label("Content", p);
		// The Label call is nested inside the Button call, so the reward button's caption is a
		// child of the button and not of the content.
		ui.rewardButtonTitle = Label("Label", Button("Button", p, ui, "OnClickReward").transform);

		p = Popup("PopupSpin", parent, typeof(SpinGame));
		// The popup's script sits on the outer object, which p.parent reaches, because p is the
		// inner "Popup" child.
		SpinGame spin = p.parent.GetComponent<SpinGame>();
		spin.spinCurve = Curve();
		spin.spin = Make("Wheel", p, typeof(UISprite));
		spin.btnSpin = Button("Spin", p, spin, "DoSpin").GetComponent<UIButton>();
		spin.spinTitle = Label("Label", spin.btnSpin.transform);
		// The reward button stays hidden, while the spin button shows.
		spin.btnReward = Hide(Button("Reward", p, spin, "GetReward"));
		spin.rewardTitle = Label("Title", spin.btnReward.transform);
		// The Amount label starts with the text of spin.jewel as the field holds it when the scene
		// is built.
		spin.amount = Label("Amount", spin.btnReward.transform, spin.jewel.ToString());

		p = Popup("PopupEvent", parent);
		Label("Content", p, "Do you enjoy the game? Please write a review.");
		Button("Review", p, ui, "OnClickEvent");
		Button("Close", p, ui, "OnClickCloseEvent");

		p = Popup("PopupMenu", parent, typeof(MenuPopup));
		MenuPopup menu = p.parent.GetComponent<MenuPopup>();
		ui.menuPopup = menu.gameObject;
		menu.loginID = Label("ID", p);
		// The names come in pairs of row name and click method. Row i/2 fills menu.label[i] with
		// its title and menu.label[i+1] with its button caption. For example, the Music row at i =
		// 4 puts its caption at label[5], which becomes menu.music, and Login at i = 10 gives
		// label[11].
		string[] rows = { "Ranking", "OnClickRanking", "Achievement", "OnClickArchive", "Music", "OnClickMusic", "Sound", "OnClickSound",
			"Review", "OnClickReview", "Login", "OnClickLogin" };
		menu.label = new UILabel[rows.Length];
		for (int i = 0; i < rows.Length; i += 2) {
			Transform row = Make(rows[i], p).transform;
			menu.label[i] = Label("Title", row);
			menu.label[i + 1] = Label("Label", Button("Button", row, menu, rows[i + 1]).transform);
		}
		menu.music = menu.label[5];
		menu.sound = menu.label[7];
		menu.login = menu.label[11];
		Button("Inventory", p, menu, "OnClickInven");
		Button("ClearAsset", p, menu, "OnClickClearAsset");
		// The Community button starts hidden.
		menu.site = Hide(Button("Site", p, menu, "OnClickSite"));
		Label("Label", menu.site.transform, "Community");
		Button("Close", p, menu, "OnClickClose");

		p = Popup("PopupPurchase2", parent, typeof(PurchasePopup2));
		PurchasePopup2 purchase2 = p.parent.GetComponent<PurchasePopup2>();
		ui.purchasePopup2 = purchase2.gameObject;
		purchase2.title = Label("Title", p, "Purchase");
		purchase2.content = Label("Content", p);
		purchase2.assetType = Add<UISprite>("Asset", p);
		purchase2.amount = Label("Amount", p, "0");
		Button("Purchase", p, purchase2, "OnClickPurchase");
		Button("Close", p, purchase2, "OnClickClose");

		p = Popup("PopupPurchase3", parent, typeof(PurchasePopup3));
		PurchasePopup3 purchase3 = p.parent.GetComponent<PurchasePopup3>();
		ui.purchasePopup3 = purchase3.gameObject;
		purchase3.content = Label("Content", p);
		purchase3.storeButton = Label("Label", Button("Store", p, purchase3, "OnClickStore").transform);
		Button("Close", p, purchase3, "OnClickClose");

		p = Popup("PopupUnit", parent, typeof(UnitPopup));
		UnitPopup unitPopup = p.parent.GetComponent<UnitPopup>();
		// The popup field points at the UnitPopup's own outer object.
		unitPopup.popup = unitPopup.gameObject;
		unitPopup.slotItems = new UnitSlotItem[Global.MAX_CHARACTER_SLOT];
		Transform slots = Make("Slots", p).transform;
		slots.localPosition = new Vector3(0, 200, 0);
		for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
			// A long press finds the slot by its collider and reads the index from the name's last digit.
			UnitSlotItem slot = Add<UnitSlotItem>("Slot" + i, slots);
			slot.gameObject.AddComponent<UIDragScrollView>();
			// Each collider is 90 wide and slots are 100 apart, so neighbouring colliders leave a
			// gap.
			slot.gameObject.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
			// Slots run left to right from x = -350 in steps of 100: slot 0 is at -350 and slot 3
			// at -50.
			slot.transform.localPosition = new Vector3(-350 + i * 100, 0, 0);
			// Because the slot has no UIButton yet, Button adds one.
			Button(slot.gameObject, slot, "OnClickSlot");
			slot.index = i;
			slot.background = Make("Background", slot.transform, typeof(UISprite));
			slot.portrait = Add<UISprite>("Portrait", slot.transform);
			slot.selectBorder = Hide(Make("Select", slot.transform, typeof(UISprite)));
			slot.close = Make("Close", slot.transform, typeof(UISprite));
			unitPopup.slotItems[i] = slot;
		}
		ui.unitContainer = Make("Units", p, typeof(UIGrid));
		// The unit list is arranged vertically.
		ui.unitContainer.GetComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
		Button("Close", p, unitPopup, "OnClickClose");

		p = Popup("PopupConfirm", parent, typeof(ConfirmPopup));
		ConfirmPopup confirm = p.parent.GetComponent<ConfirmPopup>();
		ui.confirmPopup = confirm.gameObject;
		confirm.title = Label("Title", p);
		confirm.content = Label("Content", p);
		confirm.confirmLabel = Label("Label", Button("Confirm", p, confirm, "OnClickConfirm").transform);
		Button("Close", p, confirm, "OnClickClose");

		p = Popup("PopupGameOver", parent, typeof(GameOverPopup));
		GameOverPopup gameOver = p.parent.GetComponent<GameOverPopup>();
		ui.gameOverPopup = gameOver.gameObject;
		gameOver.title = Label("Title", p);
		gameOver.content = Label("Content", p);
		// The restart button holds both its caption and the Heart label.
		Transform restart = Button("Restart", p, gameOver, "OnClickRestart").transform;
		gameOver.restartLabel = Label("Label", restart);
		gameOver.heartAmount = Label("Heart", restart);
		gameOver.reviveLabel = Label("Label", Button("Revive", p, gameOver, "OnClickRevive").transform);
		gameOver.countLabel = Label("Count", p);
	}

	// The battle screen: assets, stage, hearts, the team and menu buttons, the slot buttons and the skill slots.
	static void Hud(UIManager ui, Transform root) {
		// Text makes tk2dTextMesh objects, whereas Label makes NGUI labels.
		ui.goldText = Text("Gold", root, "0");
		ui.jewelText = Text("Jewel", root, "0");
		ui.stageTitleText = Text("StageTitle", root, "stage");
		ui.stageText = Text("Stage", root, "1");
		ui.heart = Add<UISprite>("Heart", root);
		ui.heartText = Text("Count", ui.heart.transform, "0/0");
		ui.heartRechargeTime = Label("Time", ui.heart.transform);
		// The click goes to the MenuPopup on ui.menuPopup, so Popups must have set ui.menuPopup
		// before this runs.
		Button("BtnMenu", root, ui.menuPopup.GetComponent<MenuPopup>(), "ShowPopup");
		ui.teamButtonName = Label("Label", Button("BtnTeam", root, ui, "OnClickTeamButton").transform);

		Transform characters = Make("Characters", root).transform;
		// No click delegate is added here; per the comment below, the button adds its own in
		// Start.
		for (int i = 0; i < Global.MAX_CHARACTER_SLOT; i++) {
			// The button adds its own click delegate (to UIManager, with itself) when it starts.
			CharacterButton cb = Make("Slot" + i, characters, typeof(UIButton), typeof(CharacterButton)).GetComponent<CharacterButton>();
			cb.index = i;
			cb.icon = Add<UISprite>("Icon", cb.transform);
			cb.unitName = Label("Name", cb.transform);
			cb.addLabel = Label("Add", cb.transform);
			cb.close = Make("Close", cb.transform, typeof(UISprite));
			// The Price label sits under the Close object, so a slot's price shows only while the
			// slot is locked.
			cb.amount = Label("Price", cb.close.transform, slotPrices[i]);
			cb.selectBorder = Hide(Make("Select", cb.transform, typeof(UISprite)));
			ui.characterButtons.Add(cb);
		}
		ui.skillSlotContainer = Make("SkillSlots", root, typeof(UIGrid));
		// Skill slot buttons sit 100 units apart in the grid.
		ui.skillSlotContainer.GetComponent<UIGrid>().cellWidth = 100;

		// Both clear-bonus panels start hidden.
		ui.clearBonus1 = Hide(Make("ClearBonus1", root));
		ui.clearBonusTitle = Label("Title", ui.clearBonus1.transform);
		ui.clearBonusContent = Label("Content", ui.clearBonus1.transform);
		ui.bonusAttackPower = Label("AttackPower", ui.clearBonus1.transform);
		ui.bonusIcon1 = Add<UISprite>("Icon", ui.clearBonus1.transform);
		ui.bonusMount1 = Label("Amount", ui.clearBonus1.transform);
		ui.clearBonus2 = Hide(Make("ClearBonus2", root));
		ui.bonusIcon2 = Add<UISprite>("Icon", ui.clearBonus2.transform);
		ui.bonusMount2 = Label("Amount", ui.clearBonus2.transform);
	}

	// The five menus in the order of their buttons (Stat, Skill, PvP, Free Charge, Store); a button shows its menu.
	static void Menus(UIManager ui, Transform root) {
		string[] names = { "Stat", "Skill", "PvP", "FreeCharge", "Store" };
		// Tabs and panels share an index: tab i shows mainMenus[i].
		Transform tabs = Make("Tabs", root).transform, panels = Make("Panels", root).transform;
		ui.menuName = new UILabel[names.Length];
		for (int i = 0; i < names.Length; i++) {
			// With self set, each tab passes its own object to OnClickMenuButton.
			GameObject tab = Button(names[i], tabs, ui, "OnClickMenuButton", true);
			ui.menuName[i] = Label("Label", tab.transform);
			ui.mainMenuButtons.Add(tab);
			ui.mainMenus.Add(Make(names[i], panels));
			// Only the Stat panel, index 0, starts visible.
			if (i > 0) Hide(ui.mainMenus[i]);
		}

		// The six upgrade buttons are named Upgrade0 to Upgrade5 in this order, and all are paid
		// for in gold.
		UpgradeType[] stats = { UpgradeType.Attack, UpgradeType.MaxHP, UpgradeType.Defence, UpgradeType.Evade, UpgradeType.Critical, UpgradeType.HPRegen };
		for (int i = 0; i < stats.Length; i++) {
			UpgradeButton ub = Make("Upgrade" + i, ui.mainMenus[0].transform, typeof(UIButton), typeof(UpgradeButton)).GetComponent<UpgradeButton>();
			// The UIButton already exists from Make, so only the click delegate is added.
			Button(ub.gameObject, ub, "OnClickUpgrade");
			ub.upgradeType = stats[i];
			ub.needAssetType = AssetType.Gold;
			ub.icon = Add<UISprite>("Icon", ub.transform);
			ub.title = Label("Title", ub.transform);
			ub.level = Label("Level", ub.transform);
			ub.detail = Label("Detail", ub.transform);
			ub.upgradeLabel = Label("Label", ub.transform);
			ub.needAssetAmount = Label("Price", ub.transform, "0");
			ui.statUpgradeButtons.Add(ub);
		}

		ui.skillItemContainer = Make("Items", ui.mainMenus[1].transform, typeof(UIPanel));

		// The buttons are named by the enum value (for example "PVP3") and pass themselves to
		// OnClickPvPMatching. Each one's Amount label shows the reward text at the same index: 3,
		// 8 and 20.
		PvPType[] pvpTypes = { PvPType.PVP3, PvPType.PVP5, PvPType.PVP8 };
		string[] pvpRewards = { "3", "8", "20" };
		for (int i = 0; i < pvpTypes.Length; i++) {
			GameObject go = Button(pvpTypes[i].ToString(), ui.mainMenus[2].transform, ui, "OnClickPvPMatching", true);
			PvPItemButton item = go.AddComponent<PvPItemButton>();
			item.pvpType = pvpTypes[i];
			item.button = go.GetComponent<UIButton>();
			item.buttonLabel = Label("Label", go.transform);
			item.rewardLabel = Label("Reward", go.transform);
			Label("Amount", go.transform, pvpRewards[i]);
		}
		ui.pvpInfo = Hide(Make("PvPInfo", root));
		ui.pvpLabel = Label("Label", ui.pvpInfo.transform);

		// The names come in pairs of panel name and click method: i = 0 gives "Jewel" with
		// OnClickShowAD1, and i = 1 gives "Gold" with OnClickShowAD2.
		string[] ads = { "Jewel", "OnClickShowAD1", "Gold", "OnClickShowAD2" };
		ui.showADTitle = new UILabel[2];
		ui.showADContent = new UILabel[2];
		ui.showADButtonTitle = new UILabel[2];
		ui.adButtons = new UIButton[2];
		for (int i = 0; i < 2; i++) {
			Transform ad = Make(ads[i * 2], ui.mainMenus[3].transform).transform;
			ui.showADTitle[i] = Label("Title", ad);
			ui.showADContent[i] = Label("Content", ad);
			ui.adButtons[i] = Button("Button", ad, ui, ads[i * 2 + 1]).GetComponent<UIButton>();
			ui.showADButtonTitle[i] = Label("Label", ui.adButtons[i].transform);
		}

		// Jewel packs are bought in the app store ("jewel" + amount); gold and a heart are bought with jewels.
		ui.storeItemTitle = new UILabel[10];
		ui.storeItemBonus = new UILabel[7];
		ui.storeItemPrice = new UILabel[7];
		for (int i = 0; i < 10; i++) {
			GameObject go = Button("Item" + i, ui.mainMenus[4].transform, ui, "OnClickStoreItem", true);
			StoreItemButton item = go.AddComponent<StoreItemButton>();
			item.title = ui.storeItemTitle[i] = Label("Title", go.transform);
			UILabel price = Label("Price", go.transform);
			// Items 0 to 6 take the jewel pack arrays at the same index, and their price label is
			// left empty.
			if (i < 7) {
				item.bonus = ui.storeItemBonus[i] = Label("Bonus", go.transform);
				ui.storeItemPrice[i] = price;
				item.amount = jewelPacks[i];
				item.totalAmount = jewelPackTotals[i];
			} else {
				// For the last three items: item 7 is gold with an amount of 100 and a total of
				// 1000, item 8 is gold with 1000 and 10000, and item 9 is a heart with 100 and 1.
				// The price label shows the amount.
				item.assetType = (i == 9) ? AssetType.Heart : AssetType.Gold;
				item.amount = (i == 8) ? 1000 : 100;
				item.totalAmount = (i == 7) ? 1000 : (i == 8) ? 10000 : 1;
				price.text = item.amount.ToString();
			}
		}
	}

	// The versus screen, the countdown and the result of a PvP battle.
	static void PvPScreen(UIManager ui, Transform root) {
		// The whole versus screen starts hidden, and each part inside it is hidden as well.
		ui.pvpContainer = Hide(Make("PvP", root));
		Transform pvp = ui.pvpContainer.transform;
		Hide(Make("Back", pvp, typeof(UISprite)));
		Transform versus = Hide(Make("Popup", pvp)).transform;
		ui.portraitAlly = Add<SpriteRenderer>("Ally", versus);
		ui.portraitOpponent = Add<SpriteRenderer>("Opponent", versus);
		ui.allyName = Label("AllyName", versus);
		ui.opponentName = Label("OpponentName", versus);
		Hide(ui.allyName.gameObject);
		Hide(ui.opponentName.gameObject);
		// The countdown label starts at "5", and the result title starts empty.
		Text("Count", Hide(Make("Popup2", pvp)).transform, "5");
		Text("Title", Hide(Make("Popup3", pvp)).transform, "");
	}

	// NGUI's equipment example: a character wearing two items from the start, a button that equips a random one,
	// and a slot of each kind, to pick an item up with a click and put it down with the next.
	static void Equipment(Transform root) {
		// The item database and the storage both sit on the example's root object.
		GameObject example = Make("Equipment", root, typeof(InvDatabase), typeof(UIItemStorage));
		// The models only hold the item attachments, so their parent is hidden.
		GameObject models = Hide(Make("Models", example.transform));
		InvDatabase db = example.GetComponent<InvDatabase>();
		// The two items have the ids 0 and 1, and the character's itemIDs below refer to them by
		// these ids.
		db.items.Add(new InvBaseItem { id16 = 0, name = "Sword", slot = InvBaseItem.Slot.Weapon, attachment = Make("Sword", models.transform), iconName = "Sword" });
		db.items.Add(new InvBaseItem { id16 = 1, name = "Shield", slot = InvBaseItem.Slot.Shield, attachment = Make("Shield", models.transform), iconName = "Shield" });
		GameObject character = Make("Character", example.transform, typeof(InvEquipment), typeof(EquipItems));
		character.GetComponent<EquipItems>().itemIDs = new[] { 0, 1 };
		// There is one attachment point for each of the two item slots, under the character.
		Add<InvAttachmentPoint>("Weapon", character.transform).slot = InvBaseItem.Slot.Weapon;
		Add<InvAttachmentPoint>("Shield", character.transform).slot = InvBaseItem.Slot.Shield;
		EquipRandomItem random = Add<EquipRandomItem>("RandomItem", example.transform);
		// The random button, the weapon slot and the storage slot reach their targets through
		// these fields and not through click delegates.
		random.equipment = character.GetComponent<InvEquipment>();
		Label("Label", random.transform, "Equip Random Item");
		UIEquipmentSlot weapon = Add<UIEquipmentSlot>("WeaponSlot", example.transform);
		weapon.equipment = character.GetComponent<InvEquipment>();
		weapon.slot = InvBaseItem.Slot.Weapon;
		weapon.label = Label("Label", weapon.transform, "Weapon");
		weapon.icon = Add<UISprite>("Icon", weapon.transform);
		UIStorageSlot storage = Add<UIStorageSlot>("StorageSlot", example.transform);
		storage.storage = example.GetComponent<UIItemStorage>();
		storage.label = Label("Label", storage.transform, "Empty");
		storage.icon = Add<UISprite>("Icon", storage.transform);
	}
	#endregion

	#region Prefabs
	static GameObject PopupSystemPrefab() {
		// The layer is set before any child is made, so every child copies it through Make.
		GameObject go = Make("PopupSystem", null, typeof(PopupSystem));
		go.layer = (int)LayerType.SystemPopup;
		PopupSystem popup = go.GetComponent<PopupSystem>();
		Make("Sprite", go.transform, typeof(UISprite));
		popup.title = Label("Title", go.transform);
		popup.content = Label("Content", go.transform);
		popup.buttonTitle = Label("Label", Button("Button", go.transform, popup, "OnClickButton").transform);
		popup.closeButton = Button("Close", go.transform, popup, "OnClickClose");
		// This prefab is returned active, unlike the inactive object Make gives for a null parent.
		return Show(go);
	}

	static GameObject UnitItemPrefab() {
		// UIPrefab sets the UI layer before the children are added, so they inherit it.
		UnitItem item = UIPrefab("UnitItem", typeof(UnitItem)).GetComponent<UnitItem>();
		item.portrait = Add<UISprite>("Portrait", item.transform);
		item.unitIcon1 = Add<UISprite>("Icon1", item.transform);
		item.unitIcon2 = Add<UISprite>("Icon2", item.transform);
		item.unitName = Label("Name", item.transform);
		item.unitClass = Label("Class", item.transform);
		item.bonusAttackPower = Label("Power", item.transform);
		item.totalAttackPower = Label("Bonus", item.transform);
		// The item adds the two buttons' click delegates itself when it starts.
		item.purchaseButton = Make("PurchaseButton", item.transform, typeof(UIButton));
		item.purchaseTitle = Label("Title", item.purchaseButton.transform);
		// The purchase button's Amount label shows unitPrice.
		item.amount = Label("Amount", item.purchaseButton.transform, unitPrice);
		item.setFormationButton = Make("FormationButton", item.transform, typeof(UIButton));
		item.itemTitle = Label("Title", item.setFormationButton.transform);
		return Show(item.gameObject);
	}

	static GameObject BtnUseSkillPrefab() {
		SkillSlotButton slot = UIPrefab("BtnUseSkill", typeof(UIButton), typeof(SkillSlotButton)).GetComponent<SkillSlotButton>();
		slot.iconBG = Add<UISprite>("BG", slot.transform);
		slot.icon = Add<UISprite>("Icon", slot.transform);
		slot.iconReady = Add<UISprite>("Ready", slot.transform);
		// The Ready icon starts hidden.
		Hide(slot.iconReady.gameObject);
		slot.autoTitle = Label("Auto", slot.transform);
		slot.remainCooltime = Label("Cooltime", slot.transform);
		return Show(slot.gameObject);
	}

	static GameObject SkillItemPrefab() {
		GameObject go = UIPrefab("SkillItem");
		// The SkillItemButton sits on the "PurchaseButton" child. Its icon, title, damage,
		// cooltime and Auto objects are siblings of that button, while its caption, upgrade and
		// amount labels are children of the button.
		SkillItemButton item = Make("PurchaseButton", go.transform, typeof(UIButton), typeof(SkillItemButton)).GetComponent<SkillItemButton>();
		item.icon = Add<UISprite>("Icon", go.transform);
		item.title = Label("Title", go.transform);
		item.damage = Label("Damage", go.transform);
		item.cooltime = Label("Cooltime", go.transform);
		item.setAuto = Add<UISprite>("Auto", go.transform);
		item.buttonLabel = Label("Label", item.transform);
		item.upgradeLabel = Label("Upgrade", item.transform);
		item.amount = Label("Amount", item.transform, "0");
		return Show(go);
	}

	// The unit's class is added when it is made; the prefab holds its animations and its HP bar.
	static GameObject UnitPrefab() {
		GameObject go = Make("Unit", null, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		// Idle and Walk loop, while Attack, Die and the SE clips play once.
		go.GetComponent<tk2dSpriteAnimator>().Library = Animations(new[] { "Idle", "Walk" }, new[] { "Attack", "Die", "SE", "SE1", "SE2" });
		// The HP bar sits 0.6 units above the unit's origin.
		Make("HPBar", go.transform, typeof(tk2dSprite)).transform.localPosition = new Vector3(0, 0.6f, 0);
		// Without Show, the unit prefab is returned still inactive.
		return go;
	}

	static GameObject DamagePrefab() {
		return Show(Make("Damage", null, typeof(tk2dTextMesh)));
	}

	static GameObject BulletPrefab() {
		GameObject go = Make("Bullet", null, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		// The bullet has a single looping "Arrow" clip.
		go.GetComponent<tk2dSpriteAnimator>().Library = Animations(new[] { "Arrow" }, new string[0]);
		return Show(go);
	}

	// The effects the battle places itself (a unit's death) go away after their time; skill effects go with their bullet.
	static GameObject EffectPrefab(string name) {
		GameObject go = Make(name, null);
		// DieEffect and every EffectType name get a 4-second AutoDestroy, while the other skill
		// effects get none.
		if (name == SkillType.DieEffect.ToString() || Enum.IsDefined(typeof(EffectType), name)) go.AddComponent<AutoDestroy>().autoDestroyTime = 4f;
		return Show(go);
	}

	// Clips of one blank frame: the looping ones, then the ones played once.
	static tk2dSpriteAnimation Animations(string[] loops, string[] once) {
		tk2dSpriteAnimation library = new tk2dSpriteAnimation();
		// The looping names come first, then the once names. For the unit, that makes seven clips:
		// index 0 is Idle (looping), and index 2 is once[0], Attack.
		library.clips = new tk2dSpriteAnimationClip[loops.Length + once.Length];
		for (int i = 0; i < library.clips.Length; i++) {
			library.clips[i] = new tk2dSpriteAnimationClip {
				name = i < loops.Length ? loops[i] : once[i - loops.Length],
				frames = new[] { new tk2dSpriteAnimationFrame() },
				fps = 4f,
				wrapMode = i < loops.Length ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once
			};
		}
		return library;
	}
	#endregion

	#region Building
	// UI Root with its camera: one world unit is one pixel, so the camera's size is half the screen height.
	static GameObject UIRoot() {
		GameObject root = Make("UI Root", null);
		// The root's layer is set before the camera is made, so the camera inherits it.
		root.layer = (int)LayerType.UI;
		// The camera is named "Camera" under "UI Root", which is the path Program.Press looks up.
		// The camera's view is 2 × size tall, so at 600 pixels high it spans 600 units.
		Make("Camera", root.transform, typeof(Camera), typeof(UICamera)).GetComponent<Camera>().orthographicSize = Screen.height / 2f;
		return root;
	}

	// A root is made inactive and shown once it is whole, so scripts wake with their references set, as in a loaded scene.
	static GameObject Make(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name);
		// Parented objects stay active, so they wake only when their root is shown.
		if (parent == null) {
			go.SetActive(false);
		} else {
			go.transform.parent = parent;
			// Children start at the parent's origin with unit scale and take the parent's layer.
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.layer = parent.gameObject.layer;
		}
		// Components are added in the order given.
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	/// <summary>
	/// This makes an object with a single component of type T and returns that component.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component {
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}

	static GameObject UIPrefab(string name, params Type[] components) {
		GameObject go = Make(name, null, components);
		go.layer = (int)LayerType.UI;
		return go;
	}

	static GameObject Show(GameObject go) {
		// Show returns the same object so calls can be nested, as in Hide(Make(...)).
		go.SetActive(true);
		return go;
	}

	static GameObject Hide(GameObject go) {
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A label's text defaults to the empty string.
	/// </summary>
	static UILabel Label(string name, Transform parent, string text = "") {
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static tk2dTextMesh Text(string name, Transform parent, string text) {
		tk2dTextMesh mesh = Add<tk2dTextMesh>(name, parent);
		mesh.text = text;
		return mesh;
	}

	// A popup object under UI Root/Popup, closed, with its frame ("Sprite") and its content ("Popup", returned).
	static Transform Popup(string name, Transform parent, params Type[] components) {
		// The frame and the content are children of the outer object, so they show as soon as the
		// outer object is shown.
		GameObject go = Hide(Make(name, parent, components));
		Make("Sprite", go.transform, typeof(UISprite));
		return Make("Popup", go.transform).transform;
	}

	/// <summary>
	/// This makes a new child with a UIButton and adds the click delegate to it.
	/// </summary>
	static GameObject Button(string name, Transform parent, MonoBehaviour target, string method, bool self = false) {
		return Button(Make(name, parent, typeof(UIButton)), target, method, self);
	}

	// A click calls target's method; with self the button passes itself, as Util.AddClickEventToUIManager does.
	static GameObject Button(GameObject go, MonoBehaviour target, string method, bool self = false) {
		// An existing UIButton is reused, and one is added only when the object has none.
		UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		EventDelegate del = new EventDelegate(target, method);
		// The delegate's first parameter is set to the button's own object.
		if (self) del.parameters[0] = new EventDelegate.Parameter { obj = go, expectedType = typeof(GameObject) };
		EventDelegate.Add(button.onClick, del);
		return go;
	}

	static AnimationCurve Curve() {
		// The curve is a straight line from 0 to 1 over the time range 0 to 1.
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}
	#endregion
}
