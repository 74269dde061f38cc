/*
 * Drives the main game screen's UI from one scene-wide instance. Each frame it advances the heart
 * recharge timer, rolls random weather and refreshes the two ad buttons. Every tenth frame it
 * gives input back to the UI layer and resumes battle once no child of popupRoot is active. Init
 * fills the character, stat, unit and skill widgets from DataManager and may open the daily reward
 * popup. Popups open and close through PopupAnimation, which moves the UI camera's event mask
 * between the UI and Popup layers and pauses battle; coClosePopup then hands focus to any popup
 * still open. The skill slot, skill view and asset counter coroutines are kept in fields, so a new
 * request stops the previous run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIManager : SingletonMono<UIManager>
{
	/// <summary>
	/// Seconds, summed from Time.deltaTime in RechargeHeart, needed to add one heart.
	/// </summary>
	const int needRechargeTime = 120;
	public tk2dTextMesh goldText;
	public tk2dTextMesh jewelText;
	public tk2dTextMesh stageText;
	public tk2dTextMesh stageTitleText;
	public UILabel heartRechargeTime;
	/// <summary>
	/// Seconds counted toward the next heart. It is reset to 0 only when a heart is granted and
	/// keeps its value while hearts are full.
	/// </summary>
	float sumTimeForHeartRecharge;
	public UISprite heart;
	public tk2dTextMesh heartText;
	public GameObject fog;
	public GameObject snow;
	public GameObject flyingEmber;
	public GameObject fallingLeaves;
	public GameObject purchasePopup1;
	public GameObject purchasePopup2;
	public GameObject purchasePopup3;
	public GameObject gameOverPopup;
	public GameObject confirmPopup;
	public GameObject unitPopup;
	public GameObject menuPopup;

	public List<GameObject> mainMenus = new List<GameObject>();
	public List<CharacterButton> characterButtons = new List<CharacterButton>();
	public List<UpgradeButton> statUpgradeButtons = new List<UpgradeButton>();
	public List<GameObject> mainMenuButtons = new List<GameObject>();
	public List<GameObject> consumeItemButtons = new List<GameObject>();
	public List<UnitItem> unitItems = new List<UnitItem>();

	public GameObject unitContainer;
	public GameObject skillSlotContainer;
	public GameObject skillItemContainer;

	public AnimationCurve updateAssetCurve;
	public AnimationCurve animationOpenCurve;
	public AnimationCurve animationCloseCurve;
	public UICamera uiCamera;
	/// <summary>
	/// Seconds since the last weather roll; ChangeWeather rerolls once this reaches 30.
	/// </summary>
	float randomWeatherSumTime;

	/// <summary>
	/// Its direct children are the popups. The close and query methods below expect each active
	/// child to have a child named Popup.
	/// </summary>
	GameObject popupRoot;

	/// <summary>
	/// Handles of running coroutines, so UpdateSkillSlot, UpdateSkillView and UpdateAssetText can
	/// stop a previous run before starting another and never have two runs filling the same
	/// container or label.
	/// </summary>
	IEnumerator ieUpdateSkillSlot;
	IEnumerator ieUpdateSkillView;
	IEnumerator ieUpdateAssetText;
	IEnumerator ieClosePopup;

	/// <summary>
	/// Set by coShowPvPContainer to the button that started the match, but only after the opponent
	/// portrait has loaded.
	/// </summary>
	public PvPItemButton lastItem;

	public GameObject clearBonus1;
	public GameObject clearBonus2;
	public UILabel bonusAttackPower;
	public UILabel bonusMount1;
	public UISprite bonusIcon1;
	public UILabel bonusMount2;
	public UISprite bonusIcon2;

	public List<PvPItemButton> pvpItems = new List<PvPItemButton>();

	public GameObject pvpContainer;
	public GameObject pvpInfo;
	public UILabel pvpLabel;

	public SpriteRenderer portraitAlly;
	public SpriteRenderer portraitOpponent;
	public UILabel allyName;
	public UILabel opponentName;
	public UILabel teamButtonName;

	public UILabel[] menuName;
	public UILabel[] storeItemTitle;
	public UILabel[] storeItemBonus;
	public UILabel[] storeItemPrice;

	public UILabel clearBonusTitle;
	public UILabel clearBonusContent;

	public UILabel rewardContent;
	public UILabel rewardButtonTitle;

	public UILabel[] showADTitle;
	public UILabel[] showADContent;
	public UILabel[] showADButtonTitle;

	public UIButton[] adButtons;

	/// <summary>
	/// Looks both objects up by scene name, which overwrites any inspector value of uiCamera. Scene
	/// objects named Camera and UI Root/Popup must exist before Init or Update runs.
	/// </summary>
	private void Awake()
	{
		uiCamera = GameObject.Find("Camera").GetComponent<UICamera>();
		popupRoot = GameObject.Find("UI Root/Popup");
	}

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		// The heart timer and weather run every frame. ADButtonState limits itself to every fifth
		// frame.
		RechargeHeart();
		ChangeWeather();
		
        ADButtonState();

		// Every tenth frame only, so at 60 frames a second input and unpausing are restored about
		// six times a second after the last popup closes.
		if(Time.frameCount%10==0)
		{
			SetInteraction();
		}

		// In PvP the header reads arena and the stage number is hidden. This is rewritten every
		// frame, not only when the mode changes.
		if (SingletonMono<GameManager>.Instance.isPvPMode)
		{
			stageTitleText.text = "arena";
			stageText.gameObject.SetActive(false);

		}
		else
		{
			stageTitleText.text = "stage";
			stageText.gameObject.SetActive(true);
		}

		// While the PvP info panel is visible, its label is refilled each frame with wins, losses,
		// win rate and battle power, in that order, through the localized template.
		if(pvpInfo.activeSelf)
		{
			pvpLabel.text = string.Format(Locale.Text(DictStringType.PvPInfo),
				                          Singleton<DataManager>.Instance.userData.GetTotalWin(),
				                          Singleton<DataManager>.Instance.userData.GetTotalLose(),
				                          Singleton<DataManager>.Instance.userData.GetTotalWinRate(),
				                          Singleton<DataManager>.Instance.userData.GetTotalBattlePower());
		}
	}

	/// <summary>
	/// Builds the screen in a fixed order: slot buttons, stat labels, unit list, localized labels,
	/// then the two skill coroutines and the animated asset counter. The daily reward check runs
	/// last.
	/// </summary>
	public void Init()
	{
		InitCharacterSlotButton();
		InitStatUpgradeButton();
		InitUnitItem();
		InitUILabel();
		UpdateSkillSlot();
		UpdateSkillView();
		UpdateAssetText();

		// allyName is the label that coShowPvPContainer later shows during the match intro.
		SingletonMono<UIManager>.Instance.allyName.text = Singleton<DataManager>.Instance.userData.userName;
		Singleton<DataManager>.Instance.userData.LoadPortrait();
		ShowRewardPopup();
	}

	/// <summary>
	/// Writes localized text into fixed array slots. The inspector arrays need at least 5 menu
	/// names, 10 store titles, 7 bonus and 7 price labels, and 2 entries in each ad array, or this
	/// throws. Store slots 7 to 9 get a title only.
	/// </summary>
	void InitUILabel()
	{
		teamButtonName.text = Locale.Text("Team");

		menuName[0].text = Locale.Text("Stat");
		menuName[1].text = Locale.Text("Skill");
		menuName[2].text = Locale.Text("PvP");
		// The lookup key itself contains a CRLF, so the label breaks onto two lines.
		menuName[3].text = Locale.Text("Free\r\nCharge");
		menuName[4].text = Locale.Text("Store");

		storeItemTitle[0].text = Locale.Text("Jewel 100");
		storeItemTitle[1].text = Locale.Text("Jewel 1,000");
		storeItemTitle[2].text = Locale.Text("Jewel 3,000");
		storeItemTitle[3].text = Locale.Text("Jewel 5,000");
		storeItemTitle[4].text = Locale.Text("Jewel 10,000");
		storeItemTitle[5].text = Locale.Text("Jewel 15,000");
		storeItemTitle[6].text = Locale.Text("Jewel 20,000");
		storeItemTitle[7].text = Locale.Text("1,000 Gold");
		storeItemTitle[8].text = Locale.Text("10,000 Gold");
		storeItemTitle[9].text = Locale.Text("Heart 1");

		storeItemBonus[0].text = Locale.Text("Bonus: +10");
		storeItemBonus[1].text = Locale.Text("Bonus: +50");
		storeItemBonus[2].text = Locale.Text("Bonus: +300");
		storeItemBonus[3].text = Locale.Text("Bonus: +1,000");
		storeItemBonus[4].text = Locale.Text("Bonus: +3,000");
		storeItemBonus[5].text = Locale.Text("Bonus: +6,000");
		storeItemBonus[6].text = Locale.Text("Bonus: +10,000");

		storeItemPrice[0].text = Locale.Text("0.99$");
		storeItemPrice[1].text = Locale.Text("8.42$");
		storeItemPrice[2].text = Locale.Text("25.61$");
		storeItemPrice[3].text = Locale.Text("42.80$");
		storeItemPrice[4].text = Locale.Text("85.78$");
		storeItemPrice[5].text = Locale.Text("128.75$");
		storeItemPrice[6].text = Locale.Text("171.73$");

		clearBonusTitle.text = Locale.Text("Stage Clear Reward");
		clearBonusContent.text = Locale.Text("Unit Stat");

		rewardContent.text = Locale.Text("You can get the daily reward.");
		rewardButtonTitle.text = Locale.Text("Show Roulette");

		showADTitle[0].text = Locale.Text("Get Jewel");
		showADTitle[1].text = Locale.Text("Get Gold");

		showADContent[0].text = Locale.Text("You will get the 30 jewels when see the advertisement.");
		showADContent[1].text = Locale.Text("You will get the 300 golds when see the advertisement.");

		showADButtonTitle[0].text = Locale.Text("Show AD");
		showADButtonTitle[1].text = Locale.Text("Show AD");
	}

	/// <summary>
	/// Gives each button its list position as its slot index. Invoke also calls this by name, so
	/// renaming it breaks SetUpdateSelectCharacterButton.
	/// </summary>
	public void InitCharacterSlotButton()
	{	
		for(int i=0;i<characterButtons.Count;i++)
		{
			characterButtons[i].InitButton(i);
		}
	}

	void InitStatUpgradeButton()
	{
		for(int i=0;i<statUpgradeButtons.Count;i++)
		{
			statUpgradeButtons[i].UpdateLabel(false);
		}
	}

	/// <summary>
	/// Clears unitContainer, then spawns one UnitItem prefab per character data entry, named Item0,
	/// Item1 and so on. The grid is repositioned after each add, so it lays out as it grows.
	/// </summary>
	void InitUnitItem()
	{
		Util.DestroyChild(unitContainer.transform, false);
		var list = Singleton<DataManager>.Instance.GetCharacterDataList();
		var grid = unitContainer.GetComponent<UIGrid>();

		for(int i=0;i<list.Count;i++)
		{
			var go = Util.CreateGameObject(GamePrefabType.UI, "UnitItem");
			go.transform.parent = unitContainer.transform;
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			go.transform.localPosition = Vector3.zero;
			go.name = "Item" + i;
			// The component is fetched by its string name. If the prefab lacks UnitItem, unitItem
			// is null and SetItem throws.
			var unitItem = go.GetComponent("UnitItem") as UnitItem;
			unitItem.SetItem(list[i]);
			grid.Reposition();
		}

	}

	/// <summary>
	/// Rebuilds the slot buttons one second later. Invoke finds the method by its string name.
	/// </summary>
	public void SetUpdateSelectCharacterButton()
	{
		Invoke("InitCharacterSlotButton", 1.0f);
	}

	/// <summary>
	/// Stops any slot rebuild still running before starting a fresh one, so two coroutines never
	/// add buttons at once.
	/// </summary>
	public void UpdateSkillSlot()
	{
		if(ieUpdateSkillSlot!=null)
			StopCoroutine(ieUpdateSkillSlot);
		
		ieUpdateSkillSlot = coUpdateSkillSlot();
		StartCoroutine(ieUpdateSkillSlot);
	}

	/// <summary>
	/// Adds one button per skill whose level is above 0, one per frame. The x position uses
	/// hasSkillCount rather than i, so skipped skills leave no gap. With levels 0, 2, 1 the buttons
	/// are named Item1 and Item2 and placed at x 0 and cellWidth.
	/// </summary>
	IEnumerator coUpdateSkillSlot()
	{
		Util.DestroyChild(skillSlotContainer.transform, false);
		var list = Singleton<DataManager>.Instance.GetSelectedCharacterSkillList();
		var grid = skillSlotContainer.GetComponent<UIGrid>();

		// A null list leaves the cleared container empty.
		if(list==null)
			yield break;

		int hasSkillCount = 0;
		for(int i=0;i<list.Count;i++)
		{
			if(list[i].level==0)
				continue;

			var go = Util.CreateGameObject(GamePrefabType.UI, "BtnUseSkill");
			go.transform.parent = skillSlotContainer.transform;
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			go.transform.localPosition = new Vector3(hasSkillCount*grid.cellWidth, 0.0f, 0.0f);
			go.name = "Item" + i;
			var skillSlot = go.GetComponent("SkillSlotButton") as SkillSlotButton;
			skillSlot.SetSkillData(list[i]);
			grid.Reposition();
			hasSkillCount++;
			yield return null;
		}

		grid.Reposition();
		yield return null;
	}

	void UpdateSkillView()
	{
		if(ieUpdateSkillView!=null)
			StopCoroutine(ieUpdateSkillView);
		
		ieUpdateSkillView = coUpdateSkillView();
		StartCoroutine(ieUpdateSkillView);
	}

	/// <summary>
	/// Resets the scroll panel's clip offset and position, then builds a new vertical grid child
	/// named Grid with 400 by 85 cells. After one frame it adds a SkillItem for every skill,
	/// including the level-0 ones that the slot bar skips.
	/// </summary>
	IEnumerator coUpdateSkillView()
	{
		Util.DestroyChild(skillItemContainer.transform, false);
		UIPanel panel = skillItemContainer.GetComponent<UIPanel>();

		panel.clipOffset = new Vector2(0,-124);

		skillItemContainer.transform.localPosition = new Vector3(0.0f, -23, 0.0f);

		GameObject gridObject = new GameObject();
		UIGrid grid = gridObject.AddComponent<UIGrid>();
		gridObject.transform.parent = skillItemContainer.transform;
		gridObject.name = "Grid";
		grid.transform.localPosition = new Vector3(0.0f, 12.3f, 0.0f);
		grid.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		grid.cellWidth = 400;
		grid.cellHeight = 85;
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.sorting = UIGrid.Sorting.Alphabetic;
		grid.animateSmoothly = false;
		grid.hideInactive = false;

		yield return null;

		var list = Singleton<DataManager>.Instance.GetSelectedCharacterSkillList();

		if(list==null)
			yield break;

		for(int i=0;i<list.Count;i++)
		{
			var go = Util.CreateGameObject(GamePrefabType.UI, "SkillItem");
			go.transform.parent = gridObject.transform;
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			go.transform.localPosition = new Vector3(0.0f, i*grid.cellHeight, 0.0f);
			go.name = "Item" + i;
			// SkillItemButton sits on the prefab's PurchaseButton child, not on its root.
			var skillItem = go.transform.Find("PurchaseButton").GetComponent("SkillItemButton") as SkillItemButton;
			skillItem.SetSkillData(list[i]);
			grid.Reposition();

		}

		grid.Reposition();
		yield return null;
	}

	/// <summary>
	/// Returns at once while battle is paused, so neither the 30-second timer nor the bird sound
	/// check advances then. At each roll all four effects are hidden before one is chosen; draws of
	/// 1, 2 and 3 show ember, leaves and snow, and any other draw leaves the sky clear.
	/// </summary>
	void ChangeWeather()
	{
		if(SingletonMono<GameManager>.Instance.IsPauseBattle())
			return;

		if(randomWeatherSumTime<30)
		{
			randomWeatherSumTime+=Time.deltaTime;
		}
		else
		{
			randomWeatherSumTime = 0;


			fog.gameObject.SetActive(false);
			snow.gameObject.SetActive(false);
			flyingEmber.gameObject.SetActive(false);
			fallingLeaves.gameObject.SetActive(false);

			// Integer Range excludes its upper bound, so the draw is 0 to 9 and each effect has a
			// one-in-ten chance.
			int activedIndex = UnityEngine.Random.Range(0,10);
			if(activedIndex == 99)
				fog.gameObject.SetActive(true);
			else if(activedIndex == 1)
				flyingEmber.gameObject.SetActive(true);
			else if(activedIndex == 2)
				fallingLeaves.gameObject.SetActive(true);
			else if(activedIndex == 3)
				snow.gameObject.SetActive(true);
		}


		// Birds play on frame counts that are multiples of 1500, about every 25 seconds at 60
		// frames a second. Range(1,4) picks clip 1, 2 or 3. A multiple that falls during a pause
		// is missed.
		if(Time.frameCount%1500 == 0)
		{
			int randomNum = UnityEngine.Random.Range(1,4);
			SoundManager.instance.playSound("birds"+randomNum, 1.0f);
		}

	}

	/// <summary>
	/// Replaces the whole mask with a single layer bit, so only that layer gets input events. A
	/// layer value of 5 gives mask 1&lt;&lt;5 = 32.
	/// </summary>
	public void SetUICameraMask(LayerType layerType)
	{
		uiCamera.eventReceiverMask = 1<<(int)layerType;
	}

	/// <summary>
	/// Resets the six stat buttons to their default types in slot order and refreshes each one's
	/// icon and label. It needs at least six buttons. UpdateStatUpgradeButton(UnitID) later
	/// overrides slots 0 and 2 by unit class.
	/// </summary>
	public void UpdateStatUpgradeButtons()
	{
		statUpgradeButtons[0].upgradeType = UpgradeType.Attack;
		statUpgradeButtons[1].upgradeType = UpgradeType.MaxHP;
		statUpgradeButtons[2].upgradeType = UpgradeType.Defence;
		statUpgradeButtons[3].upgradeType = UpgradeType.Evade;
		statUpgradeButtons[4].upgradeType = UpgradeType.Critical;
		statUpgradeButtons[5].upgradeType = UpgradeType.HPRegen;

		for(int i=0;i<statUpgradeButtons.Count;i++)
		{
			statUpgradeButtons[i].UpdateIcon();
			statUpgradeButtons[i].UpdateLabel(true);
		}
	}

	/// <summary>
	/// Ticks only while hearts are below the maximum. The fill shows the fraction of 120 seconds
	/// elapsed. The label shows rounded minutes while more than 60 seconds remain, then seconds
	/// rounded up. For example, 100 left shows 2m, 75 left shows 1m, exactly 60 left shows 60s and
	/// 45.2 left shows 46s.
	/// </summary>
	void RechargeHeart()
	{
		if(Singleton<DataManager>.Instance.GetAsset(AssetType.Heart) < Singleton<DataManager>.Instance.GetMaxHeartCount())
		{
			heartRechargeTime.gameObject.SetActive(true);
			if(sumTimeForHeartRecharge < needRechargeTime)
			{
				sumTimeForHeartRecharge+=Time.deltaTime;
				heart.fillAmount = sumTimeForHeartRecharge/needRechargeTime;

				if(needRechargeTime - sumTimeForHeartRecharge > 60)
				{
					int minute = Mathf.RoundToInt((needRechargeTime-sumTimeForHeartRecharge)/60);
					heartRechargeTime.text = minute.ToString()+"m";
				}
				else
				{
					int second = Mathf.CeilToInt((needRechargeTime-sumTimeForHeartRecharge));
					heartRechargeTime.text = second.ToString()+"s";
				}
			}
			else
			{
				// Once 120 seconds have passed, one heart is added and the timer restarts at 0,
				// dropping any overshoot from the last frame.
				Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Heart,1);
				sumTimeForHeartRecharge = 0;

				UpdateHeartText();

			}
		}
		else
		{
			// At full hearts the fill shows complete and the countdown hides. The partial timer is
			// kept, not reset.
			heart.fillAmount = 1;
			heartRechargeTime.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Restarts the count-up from whatever numbers the labels show now, so a second call
	/// mid-animation continues from the partly counted value. The heart label updates at once,
	/// without animation.
	/// </summary>
	public void UpdateAssetText()
	{
		if(ieUpdateAssetText!=null)
		{
			StopCoroutine(ieUpdateAssetText);
			ieUpdateAssetText = null;
		}
		ieUpdateAssetText = coUpdateAssetText();
		StartCoroutine(ieUpdateAssetText);

		UpdateHeartText();
	}

	IEnumerator coUpdateAssetText()
	{
		float sumTime = 0;
		float playTime = 0.5f;
		// The labels are parsed as plain integers, so before this runs they must hold digits only,
		// with no separators, or Int32.Parse throws.
		int prevGold = Int32.Parse(goldText.text);
		int curGold = Singleton<DataManager>.Instance.GetAsset(AssetType.Gold);
		int prevJewel = Int32.Parse(jewelText.text);
		int curJewel = Singleton<DataManager>.Instance.GetAsset(AssetType.Jewel);

		while(true)

		{
			// For 0.5 seconds the shown value moves along the curve, with the ratio capped at 1 so
			// it never passes the target. Gold going from 100 to 300 at ratio 0.42 shows 100 +
			// floor(84) = 184. At the end the labels are read straight from DataManager, so
			// changes made during the animation still appear.
			if(sumTime < playTime)
			{
				float curRatio = updateAssetCurve.Evaluate(sumTime/playTime);
				
				if(curRatio > 1)
					curRatio = 1;
				
				goldText.text = (prevGold + Mathf.FloorToInt((curGold-prevGold) * curRatio)).ToString();
				jewelText.text = (prevJewel + Mathf.FloorToInt((curJewel-prevJewel) * curRatio)).ToString();
				
				sumTime += Time.deltaTime;
			}
			else
			{
				goldText.text = Singleton<DataManager>.Instance.GetAsset(AssetType.Gold).ToString();
				jewelText.text = Singleton<DataManager>.Instance.GetAsset(AssetType.Jewel).ToString();
				break;
			}
			yield return null;
		}

		// Clearing the handle means a later UpdateAssetText does not try to stop a coroutine that
		// has already finished.
		ieUpdateAssetText = null;
	}


	public void UpdateHeartText()
	{
		heartText.text = Singleton<DataManager>.Instance.GetAsset(AssetType.Heart).ToString() + "/" + Singleton<DataManager>.Instance.GetMaxHeartCount().ToString();
	}

	/// <summary>
	/// Returns the first selected button's index, or 0 when none is selected, so slot 0 and no
	/// selection look the same to callers.
	/// </summary>
	public int GetSelectedCharacterButtonIndex()
	{
		for(int i=0;i<characterButtons.Count;i++)
		{
			if(characterButtons[i].isSelected)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Loops over Global.MAX_CHARACTER_SLOT entries, not characterButtons.Count, so the list needs
	/// at least that many buttons. Passing null unselects every button.
	/// </summary>
	public void UnselectedCharacterButtons(CharacterButton caller)
	{
		for(int i=0;i<Global.MAX_CHARACTER_SLOT;i++)
		{
			if(characterButtons[i] != caller)
			{
				characterButtons[i].UpdateUnselected();
			}
		}
	}

	/// <summary>
	/// Clears every selection before selecting the caller, so only the caller ends up selected.
	/// </summary>
	public void SetSelectCharacterButton(CharacterButton caller)
	{
		UnselectedCharacterButtons(null);
		caller.SetSelect(true);
	}

	public void SetSelectCharacterButton(int index)
	{
		UnselectedCharacterButtons(null);
		characterButtons[index].SetSelect(true);
	}

	/// <summary>
	/// Selects the first slot whose character has a living allocated unit. If no slot has one,
	/// every button stays unselected.
	/// </summary>
	public void SelectNextCharacterButton()
	{
		UnselectedCharacterButtons(null);
		for(int i=0; i < Global.MAX_CHARACTER_SLOT;++i)
		{
			CharacterData character = Singleton<DataManager>.Instance.GetCharacterData(i);

			if(character == null)
				continue;

			if(character.allocatedUnit != null && character.allocatedUnit.IsAlive())
			{
				characterButtons[i].SetSelect(true);
				break;
			}
		}			
	}

	/// <summary>
	/// Calls the popup component that matches the type; only Purchase2 receives caller. Types not
	/// listed in the switch do nothing.
	/// </summary>
	public void ShowPopup(PopupType pt, UnityEngine.Object caller = null)
	{
		switch(pt)
		{
		case PopupType.Purchase1:
			break;
		case PopupType.Purchase2:
			purchasePopup2.GetComponent<PurchasePopup2>().ShowPopup(caller);
			break;
		case PopupType.Purchase3:
			purchasePopup3.GetComponent<PurchasePopup3>().ShowPopup();
			break;
		case PopupType.GameOver:
			gameOverPopup.GetComponent<GameOverPopup>().ShowPopup();		
			break;
		case PopupType.Menu:
			menuPopup.GetComponent<MenuPopup>().ShowPopup();		
			break;
		}
	}

	public void ShowConfirmPopup(ConfirmPopupType cpt)
	{
		confirmPopup.GetComponent<ConfirmPopup>().ShowPopup(cpt);
	}

	/// <summary>
	/// Resets all six buttons to their defaults first. Then, if the button has character data, it
	/// applies that unit's class overrides.
	/// </summary>
	public void UpdateStatUpgradeButton(CharacterButton cb)
	{
		UpdateStatUpgradeButtons();

		if(cb.GetCharacterData()==null)
			return;
		UpdateStatUpgradeButton(cb.GetCharacterData().unitID);
	}

	/// <summary>
	/// Uses the selected slot, or slot 0 when none is selected, and reads that slot's allocated
	/// unit ID.
	/// </summary>
	public void UpdateStatUpgradeButton()
	{
		int i = GetSelectedCharacterButtonIndex();
		var cd = Singleton<DataManager>.Instance.GetCharacterSlotData(i, true);
		
		UpdateStatUpgradeButton(cd.allocatedUnitID);
	}

	/// <summary>
	/// Changes the first and third stat buttons to fit the unit's class. Melee and Range get
	/// Attack, others SpellPower. Melee gets Defence, Range gets Haste and others get Cooltime.
	/// </summary>
	public void UpdateStatUpgradeButton(UnitID unitID)
	{
		int i = 0;
		for(int j=0;j<characterButtons.Count;j++)
		{
			if(Singleton<DataManager>.Instance.GetCharacterSlotData(j, true).allocatedUnitID == unitID)
			{
				i = j;
				break;
			}
		}

		UnitClass unitClass = SingletonMono<UnitManager>.Instance.GetUnitClass(unitID, UnitTeam.Ally);

		if(unitClass == UnitClass.Melee || unitClass == UnitClass.Range)
		{
			statUpgradeButtons[0].upgradeType = UpgradeType.Attack;
		}
		else
		{
			statUpgradeButtons[0].upgradeType = UpgradeType.SpellPower;
		}
		statUpgradeButtons[0].UpdateLabel(true);
		statUpgradeButtons[0].UpdateIcon();

		if(unitClass == UnitClass.Melee)
		{
			statUpgradeButtons[2].upgradeType = UpgradeType.Defence;
		}
		else if(unitClass == UnitClass.Range)
		{
			statUpgradeButtons[2].upgradeType = UpgradeType.Haste;
		}
		else
		{
			statUpgradeButtons[2].upgradeType = UpgradeType.Cooltime;
		}
		statUpgradeButtons[2].UpdateLabel(true);
		statUpgradeButtons[2].UpdateIcon();
	}

	/// <summary>
	/// Ignored in PvP. Otherwise it acts like a click on that menu's button, so mainMenuButtons
	/// must follow GameMenu order.
	/// </summary>
	public void ShowMenu(GameMenu menu)
	{
		if(SingletonMono<GameManager>.Instance.isPvPMode)
		   return;

		GameObject sender = mainMenuButtons[(int)menu];
		OnClickMenuButton(sender);
	}

	/// <summary>
	/// Returns the index of the first active panel, cast to GameMenu, so mainMenus must follow
	/// GameMenu order. Falls back to GameMenu.Item when no panel is active.
	/// </summary>
	public GameMenu GetCurGameMenu()
	{
		for(int i=0;i<mainMenus.Count;i++)
		{
			if(mainMenus[i].activeSelf)
				return (GameMenu)i;
		}
		return GameMenu.Item;
	}

	/// <summary>
	/// Blocked during PvP and during an opponent search. It hides every panel and tints every
	/// button white, then shows the sender's panel and tints that button grey. mainMenus must be at
	/// least as long as mainMenuButtons. Index 2 also shows the PvP info panel, which Update keeps
	/// current.
	/// </summary>
	public void OnClickMenuButton(GameObject sender)
	{
		if(SingletonMono<GameManager>.Instance.isPvPMode ||
			SingletonMono<GameManager>.Instance.searchingOpponent)
			return;

		// Prefs are saved on every tab switch, before any panel changes.
		Singleton<DataManager>.Instance.SaveToPrefs();
		for(int i=0;i<mainMenuButtons.Count;i++)
		{
			mainMenus[i].SetActive(false);
			mainMenuButtons[i].GetComponent<UIButton>().defaultColor = Color.white;
		}

		pvpInfo.SetActive(false);

		sender.GetComponent<UIButton>().defaultColor = new Color(0.6039216f,0.6039216f,0.6039216f);

		for(int i=0;i<mainMenuButtons.Count;i++)
		{
			if(mainMenuButtons[i] == sender)
			{
				mainMenus[i].SetActive(true);

				if(i==2)
				{
					pvpInfo.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// The button handles its own click first, then both skill displays rebuild for the new
	/// selection.
	/// </summary>
	public void OnClickCharacterSlotButton(GameObject sender)
	{
		CharacterButton cb = sender.GetComponent<CharacterButton>();
		cb.OnButtonClick();
		UpdateView();
	}

	public void UpdateView()
	{
		UpdateSkillSlot();
		UpdateSkillView();
	}

	public void OnClickStoreItem(GameObject sender)
	{
		StoreItemButton sib = sender.GetComponent<StoreItemButton>();
		sib.OnClickPurchase();
	}

	public void OnClickSkillItem(GameObject sender)
	{
		SkillItemButton sib = sender.GetComponent<SkillItemButton>();
		sib.OnClickUpgrade();
	}

	public void OnClickSkillSetAuto(GameObject sender)
	{
		SkillItemButton sib = sender.GetComponent<SkillItemButton>();
		Debug.Log(sib.title.text);
	}

	public void OnClickSkillSlot(GameObject sender)
	{
		SkillSlotButton ssb = sender.GetComponent<SkillSlotButton>();
		Debug.Log(ssb.gameObject.name);
	}

	public void OnClickTeamButton()
	{
		if(SingletonMono<GameManager>.Instance.isPvPMode)
		   return;

		SingletonMono<UnitPopup>.Instance.ShowPopup(-1);
	}

	/// <summary>
	/// Refreshes only the first Global.MAX_CHARACTER_SLOT buttons.
	/// </summary>
	public void UpdateCharacterButtons()
	{
		for(int i=0;i<Global.MAX_CHARACTER_SLOT;i++)
		{
			characterButtons[i].SetInfo();
		}
	}

	/// <summary>
	/// go is the inner Popup object; its parent is the popup root, and that parent's child named
	/// Sprite is the backdrop frame. Opening pauses battle, shows all three objects, grows go from
	/// zero scale and limits input to the Popup layer. Closing gives input back to the UI layer and
	/// shrinks go, and coClosePopup hides the objects after the 0.3-second tween.
	/// </summary>
	public void PopupAnimation(GameObject go, PopupAnimationType pat, float delay=0.0f)
	{
		AnimationCurve curve = null;
		Vector3 finalScale = Vector3.zero;
		GameObject popup = go.transform.parent.gameObject;
		GameObject frame = popup.transform.Find("Sprite").gameObject;

		if(pat == PopupAnimationType.Open)
		{
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
			SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.Popup);
			// Every UI Root object goes to the UI layer first, so when popups stack only the
			// newest one is on the Popup layer and gets input.
			Util.SetLayer(GameObject.Find("UI Root").transform, LayerType.UI);
			Util.SetLayer(go.transform.parent, LayerType.Popup);

			popup.SetActive(true);
			go.SetActive(true);
			frame.SetActive(true);
			
			go.transform.localScale = Vector3.zero;
			
			curve = animationOpenCurve;
			finalScale = new Vector3(1.0f,1.0f,1.0f);
		}
		else
		{
			SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.UI);
			finalScale = new Vector3(0.0f,0.0f,1.0f);	
			curve = animationCloseCurve;
			StartCoroutine(coClosePopup(go, frame));
		}

		// Duration, delay and curve are set on the returned tween. delay postpones only the scale,
		// not the layer and activation changes done above.
		TweenScale ts = TweenScale.Begin(go, 0.3f, finalScale);
		ts.duration = 0.3f;
		ts.delay = delay;
		ts.animationCurve = curve;
	}

	/// <summary>
	/// Waits out the 0.3-second close tween, hides the popup and its frame, then gives focus to the
	/// first popup still active, if any.
	/// </summary>
	IEnumerator coClosePopup(GameObject go, GameObject frame)
	{
		yield return new WaitForSeconds(0.3f);
		go.transform.parent.gameObject.SetActive(false);
		go.SetActive(false);
		frame.SetActive(false);
		SetLayerActivePopup();
	}

	/// <summary>
	/// Closes UnitPopup through its own close handler if it is showing, then starts a close
	/// animation on every other active popup.
	/// </summary>
	public void AllPopupClose()
	{
		if(SingletonMono<UnitPopup>.Instance.gameObject.activeSelf)
		{
			UnitPopup up = SingletonMono<UnitPopup>.Instance.gameObject.GetComponent("UnitPopup") as UnitPopup;
			if(up!=null)
			{
				up.OnClickClose(false);
			}
		}

		// The game-over popup stays: only its Restart, Revive or count end a game over.
		foreach(Transform go in popupRoot.transform)
		{
			if(go.gameObject.activeSelf && go.name != "PopupGameOver")
				PopupAnimation(go.Find("Popup").gameObject, PopupAnimationType.Close);
		}
	}

	/// <summary>
	/// Closes only the first active popup whose Popup child is on the Popup layer, in sibling
	/// order. Any others stay open.
	/// </summary>
	public void CloseActivePopup()
	{
		foreach(Transform go in popupRoot.transform)
		{
			if(!go.gameObject.activeSelf)
				continue;

			Transform child = go.gameObject.transform.Find("Popup");
			
			if(child.gameObject.layer == (int)LayerType.Popup)
			{
				SingletonMono<UIManager>.Instance.PopupAnimation(child.gameObject, PopupAnimationType.Close);
				break;
			}
		}
	}

	/// <summary>
	/// Counts only popups on the Popup layer, so an active popup that a newer one has moved to the
	/// UI layer is not reported.
	/// </summary>
	public bool IsExistActivePopup()
	{
		foreach(Transform go in popupRoot.transform)
		{
			if(!go.gameObject.activeSelf)
				continue;
			
			Transform child = go.gameObject.transform.Find("Popup");
			
			if(child.gameObject.layer == (int)LayerType.Popup)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gives focus back to the first active popup in sibling order. It moves that popup's subtree
	/// to the Popup layer, limits input to that layer and pauses battle again. With no popup active
	/// it does nothing, and SetInteraction restores UI input within ten frames.
	/// </summary>
	void SetLayerActivePopup()
	{
		foreach(Transform go in popupRoot.transform)
		{
			if(!go.gameObject.activeSelf)
				continue;
			
			Transform child = go.gameObject.transform.Find("Popup");

			Util.SetLayer(child.parent, LayerType.Popup);
			SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.Popup);
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
			return;
		}
	}

	/// <summary>
	/// Skipped while a system popup is showing, and also while any popupRoot child is active.
	/// Otherwise input returns to the UI layer and, outside PvP, battle resumes.
	/// </summary>
	void SetInteraction()
	{
		if(Util.isShowSystemPopup)
		{
			return;
		}

		foreach(Transform go in popupRoot.transform)
		{
			if(go.gameObject.activeSelf)
				return;
		}

		SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.UI);

		if(!SingletonMono<GameManager>.Instance.isPvPMode)
		{
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		}
	}

	public void ShowClearBonus(int attack, AssetType at, int amount)
	{
		StartCoroutine(coShowClearBonus(attack, at, amount));
	}

	/// <summary>
	/// After 0.5 seconds it shows one banner. clearBonus1 shows the attack and asset amounts when
	/// attack is above 0; otherwise clearBonus2 shows only the asset. Any asset other than Jewel
	/// gets the gold icon. The banner slides from x -283.78 to -130.44 over 0.3 seconds, stays 5
	/// seconds and slides back. Both banners hide 0.5 seconds later.
	/// </summary>
	IEnumerator coShowClearBonus(int attack, AssetType at, int amount)
	{
		yield return new WaitForSeconds(0.5f);

		clearBonus1.SetActive(false);
		clearBonus2.SetActive(false);

		GameObject go = null;

		if(attack > 0)
		{
			clearBonus1.SetActive(true);
			go = clearBonus1;

			if(at == AssetType.Jewel)
			{
				bonusIcon1.spriteName = "jewel";
			}
			else 
			{
				bonusIcon1.spriteName = "gold";
			}

			bonusMount1.text = "+" + amount;

			bonusAttackPower.text = "+" + attack;
		}
		else
		{
			clearBonus2.SetActive(true);
			go = clearBonus2;

			if(at == AssetType.Jewel)
			{
				bonusIcon2.spriteName = "jewel";
			}
			else 
			{
				bonusIcon2.spriteName = "gold";
			}

			bonusMount2.text = "+" + amount;
		}

		Vector3 startPos = new Vector3(-283.78f,323.6f,0);
		go.transform.position = startPos;
		yield return null;
		Vector3 endPos = new Vector3(-130.44f,323.6f,0);
		TweenPosition tween = TweenPosition.Begin(go, 0.3f, endPos);
		tween.from = startPos;
		tween.animationCurve = animationOpenCurve;

		yield return new WaitForSeconds(5.0f);
		tween = TweenPosition.Begin(go, 0.3f, startPos);
		tween.from = endPos;
		tween.animationCurve = animationCloseCurve;

		yield return new WaitForSeconds(0.5f);

		clearBonus1.SetActive(false);
		clearBonus2.SetActive(false);

	}

	/// <summary>
	/// Outside PvP, every PvP button is disabled before the clicked one starts matching;
	/// SetPvPButtonsEnable turns them back on. In PvP the buttons keep their state.
	/// </summary>
	public void OnClickPvPMatching(GameObject go)
	{
		if(!SingletonMono<GameManager>.Instance.isPvPMode)
		{
			for(int i=0;i<pvpItems.Count;i++)
			{
				pvpItems[i].SetDisable();
			}
		}

		PvPItemButton item = go.GetComponent("PvPItemButton") as PvPItemButton;
		item.OnClickMatch();
	}

	public void SetPvPButtonsEnable()
	{
		for(int i=0;i<pvpItems.Count;i++)
		{
			pvpItems[i].SetEnable();
		}
	}

	public void ShowPvPContainer(PvPItemButton item)
	{
		StartCoroutine(coShowPvPContainer(item));
	}

	/// <summary>
	/// Waits for the opponent portrait, then stops the stage battle, enters PvP mode and plays the
	/// intro. The intro is a 0.5-second grow, 4 seconds of names, a 0.3-second shrink, a 5-to-1
	/// countdown, 0.1 seconds and a final 0.3-second shrink: 10.2 seconds in all. Then it starts
	/// PvP, clears searchingOpponent and resumes battle.
	/// </summary>
	IEnumerator coShowPvPContainer(PvPItemButton item)
	{
		// Checks once per frame with no timeout, so nothing shows until the portrait flag is set.
		while(!Singleton<DataManager>.Instance.opponentUserData.loadPortrait)
		{
			yield return null;
		}

		lastItem = item;

		SoundManager.instance.playSound("bell", 1.0f);

		SingletonMono<UnitManager>.Instance.StopStageBattle();

		Vector3 finalScale = Vector3.zero;

		GameObject frame = pvpContainer.transform.Find("Back").gameObject;
		GameObject popup = pvpContainer.transform.Find("Popup").gameObject;
		GameObject popup2 = pvpContainer.transform.Find("Popup2").gameObject;

		pvpContainer.SetActive(true);
		popup.SetActive(true);
		popup2.SetActive(false);
		frame.SetActive(true);
		popup.transform.localScale = finalScale;

		SingletonMono<GameManager>.Instance.SetPvPMode(true);

		finalScale = new Vector3(1.0f,1.0f,1.0f);

		TweenScale tween = TweenScale.Begin(popup, 0.5f, finalScale);
		tween.animationCurve = animationOpenCurve;

		yield return new WaitForSeconds(0.5f);

		allyName.gameObject.SetActive(true);
		opponentName.gameObject.SetActive(true);

		yield return new WaitForSeconds(4.0f);

		finalScale = new Vector3(0.0f,0.0f,1.0f);

		tween = TweenScale.Begin(popup, 0.3f, finalScale);
		tween.animationCurve = animationCloseCurve;

		allyName.gameObject.SetActive(false);
		opponentName.gameObject.SetActive(false);

		yield return new WaitForSeconds(0.3f);

		popup.SetActive(false);
		popup2.SetActive(true);
		popup.transform.localScale = Vector3.zero;

		finalScale = new Vector3(1.0f,1.0f,1.0f);

		tween = TweenScale.Begin(popup2, 0.5f, finalScale);
		tween.animationCurve = animationOpenCurve;

		tk2dTextMesh count = pvpContainer.transform.Find("Popup2/Count").gameObject.GetComponent("tk2dTextMesh") as tk2dTextMesh;

		// i runs from 0 to 4 and shows 5, 4, 3, 2, 1. The timer sound follows only the first four
		// numbers; after the last one the start sound plays instead.
		for(int i=0;i<5;i++)
		{
			count.text = (5-i).ToString();

			yield return new WaitForSeconds(1.0f);

			if(i<4)
				SoundManager.instance.playSound("timer", 1.0f);
		}
		
		yield return new WaitForSeconds(0.1f);

		SoundManager.instance.playSound("gamestart", 1.0f);

		finalScale = new Vector3(0.0f,0.0f,1.0f);

		tween = TweenScale.Begin(popup2, 0.3f, finalScale);
		tween.animationCurve = animationCloseCurve;

		yield return new WaitForSeconds(0.3f);
		SingletonMono<GameManager>.Instance.StartPvP();
		frame.SetActive(false);
		pvpContainer.SetActive(false);
		SingletonMono<GameManager>.Instance.searchingOpponent = false;
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		item.SetBattleButton();
	}

	/// <summary>
	/// Pauses battle and opens the daily reward popup only when user data says a reward is due.
	/// </summary>
	public void ShowRewardPopup()
	{
		if(Singleton<DataManager>.Instance.userData.IsNeedToReward())
		{
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);

			GameObject go = GameObject.Find("/UI Root/Popup/PopupReward/Popup");
			SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open);
		}
	}

	/// <summary>
	/// Closes the reward popup and resumes battle, then opens the spin popup, whose open through
	/// PopupAnimation pauses battle again.
	/// </summary>
	public void OnClickReward()
	{
		GameObject go = GameObject.Find("/UI Root/Popup/PopupReward/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);

		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);

		go = GameObject.Find("/UI Root/Popup/PopupSpin/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open);
	}

	/// <summary>
	/// Opening through PopupAnimation pauses battle and moves input to the Popup layer.
	/// </summary>
	public void ShowEventPopup()
	{
		GameObject go = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open);
	}

	public void OnClickCloseEvent()
	{
		GameObject go = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);
	}

	/// <summary>
	/// Opens the review page from Global, records the review in user data, resumes battle and
	/// closes the event popup.
	/// </summary>
	public void OnClickEvent()
	{
		Application.OpenURL(Global.REVIEW_URL);
		Singleton<DataManager>.Instance.userData.CheckReview();

		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);

		GameObject go = GameObject.Find("/UI Root/Popup/PopupEvent/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);
	}

	/// <summary>
	/// Marks ad slot 0 as watched and stores the current time before showing the jewel ad.
	/// ADButtonState reads these two keys to lock the button.
	/// </summary>
	public void OnClickShowAD1()
	{
		PlayerPrefs.SetInt("AD0", 1);
		PlayerPrefs.SetString("ADTIME0", Util.Now());
        SingletonMono<AdsManager>.Instance.ShowRewardedAd(AssetType.Jewel);
	}

	/// <summary>
	/// Same as OnClickShowAD1, using slot 1 keys and the gold reward.
	/// </summary>
	public void OnClickShowAD2()
	{
		PlayerPrefs.SetInt("AD1", 1);
		PlayerPrefs.SetString("ADTIME1", Util.Now());
        SingletonMono<AdsManager>.Instance.ShowRewardedAd(AssetType.Gold);
	}

	/// <summary>
	/// Every fifth frame it checks two ad slots; slot i uses keys AD{i} and ADTIME{i}. A flag of 0
	/// or a missing key enables the button with the Show AD title. Until Global.AD_SHOW_DELAY_TIME
	/// has passed, the button stays disabled and shows the remaining time. When the delay ends only
	/// the flag is cleared, and a later check enables the button.
	/// </summary>
	void ADButtonState()
	{
		if(Time.frameCount % 5 != 0)
			return;

		for(int i=0;i<2;i++)
		{
			bool adWatched = PlayerPrefs.GetInt("AD"+i.ToString()) == 0 ? false : true;

			if(adWatched == false)
			{
				showADButtonTitle[i].text = Locale.Text("Show AD");
				adButtons[i].isEnabled = true;
				continue;
			}

			string adTime = PlayerPrefs.GetString("ADTIME"+i.ToString());
			bool delayOver = Util.IsOverTime(adTime, Global.AD_SHOW_DELAY_TIME);

			if(delayOver)
			{
				PlayerPrefs.SetInt("AD"+i.ToString(), 0);
			}
			else
			{
				showADButtonTitle[i].text = Util.GetDiffTime(adTime, Global.AD_SHOW_DELAY_TIME);
				adButtons[i].isEnabled = false;
			}
		}
	}
}
