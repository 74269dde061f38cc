/*
 * Runs the unit slot popup. ShowPopup opens it, refreshes the slots from DataManager, pauses the
 * battle and subscribes to purchase, confirm and long-touch events; OnClickClose removes those
 * subscriptions and applies the outcome. A long touch on a slot goes to SetEmpty, which asks to
 * unallocate an open, filled slot or offers a purchase for a closed one. Confirming clears the
 * slot's unit and sets needToRestart, so closing the popup restarts the game. emptyIndex carries
 * the slot in question across these callbacks.
 */
using UnityEngine;

public class UnitPopup : SingletonMono<UnitPopup> {
	public int selectIndex = 0;
	public UnitSlotItem[] slotItems;

	public GameObject popup;
	public bool needToRestart = false;
	public bool needReposition = false;

	/// <summary>
	/// Slot chosen by the last SetEmpty call; it is -1 until one runs.
	/// </summary>
	int emptyIndex = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs after a purchase or confirm popup closes. It restores focus, refreshes the slots, and
	/// selects the SetEmpty slot if that slot is now open.
	/// </summary>
	void OnClosePopupEvent() {
		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		SetFocus(true);

		// slot list에서 empty slot이 팔림 올라간 경우
		UpdateSlots();
		if(emptyIndex != -1) {
			if(Singleton<DataManager>.Instance.GetCharacterSlotData(emptyIndex).isOpen) {
				DoUnselectedSlotItems(slotItems[emptyIndex]);
				slotItems[emptyIndex].SetSelected(true);
			}
		}
	}

	void OnLongTouchEvent(Vector2 touchPos) {
		Camera cam = SingletonMono<UIManager>.Instance.uiCamera.GetComponent<Camera>();
		Ray ray = cam.ScreenPointToRay(touchPos);
		RaycastHit[] hits = Physics.RaycastAll(ray);

		int clickIndex = -1;
		for(int i=0;i<hits.Length;i++) {
			// Only hits carrying UIDragScrollView count, and the last such hit wins. The final
			// character of its name is the slot index, so a name ending in 3 gives 3. Only indices
			// 0 to 9 fit, and a name that does not end in a digit makes int.Parse throw.
			UIDragScrollView dv = hits[i].transform.GetComponent<UIDragScrollView>();
			if(dv != null) {
				string name = hits[i].transform.name;
				clickIndex = int.Parse(name.Substring(name.Length - 1, 1));
			}
		}

		if(clickIndex != -1) {
			SetEmpty(clickIndex);
		}
	}

	/// <summary>
	/// Empties the first slot holding this unit; if no slot holds it, nothing happens.
	/// </summary>
	public void SetEmpty(UnitID unitID) {
		for(int i=0;i<Global.MAX_CHARACTER_SLOT;i++) {
			if(Singleton<DataManager>.Instance.GetCharacterSlotData(i).allocatedUnitID == unitID) {
				SetEmpty(i);
				break;
			}
		}
	}

	public void SetEmpty(int index) {
		emptyIndex = index;

		// For an open slot with a unit, asks before unallocating, unless a restart is already
		// pending, in which case it confirms straight away. An open empty slot does nothing, and a
		// closed slot offers the purchase popup.
		if(Singleton<DataManager>.Instance.GetCharacterSlotData(index).isOpen) {
			if(Singleton<DataManager>.Instance.GetCharacterSlotData(emptyIndex).allocatedUnitID != UnitID.NONE) {
				if(!needToRestart) {
					ConfirmPopup.confirmPopupEvent += OnConfirmPopupEvent;
					SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.UnallocateUnit);
				}
				else {
					OnConfirmPopupEvent(true);
				}
			}
		}
		else {
			CharacterButton cb = SingletonMono<UIManager>.Instance.characterButtons[index];
			SingletonMono<UIManager>.Instance.ShowPopup(PopupType.Purchase2, cb);
			PurchasePopup2.closePopupEvent += OnClosePopupEvent;
		}
	}

	void OnConfirmPopupEvent(bool confirm) {
		// Unsubscribes first, so each subscription handles exactly one answer.
		ConfirmPopup.confirmPopupEvent -= OnConfirmPopupEvent;

		if(confirm) {
			selectIndex = emptyIndex;

			DoUnselectedSlotItems(slotItems[selectIndex]);

			Singleton<DataManager>.Instance.GetCharacterSlotData(emptyIndex).allocatedUnitID = UnitID.NONE;

			UpdateSlots();

			slotItems[selectIndex].SetSelected(true);

			SingletonMono<UnitPopup>.Instance.needToRestart = true;
		}

		// Passes true on either answer, as ShowPopup and SetFocus(true) do; only OnClickClose
		// passes false.
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
	}

	/// <summary>
	/// With focus, the popup moves onto the Popup layer and the UI camera mask points at it.
	/// Without focus, only the popup's layer changes back to UI.
	/// </summary>
	public void SetFocus(bool focus) {
		if(focus) {
			SingletonMono<UIManager>.Instance.SetUICameraMask(LayerType.Popup);
			Util.SetLayer(popup.transform, LayerType.Popup);
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);
		}
		else {
			Util.SetLayer(popup.transform, LayerType.UI);
		}
	}

	/// <summary>
	/// Closed slots show the lock object, open empty ones hide the background and portrait, and
	/// filled ones show the allocated unit's portrait.
	/// </summary>
	public void UpdateSlots() {
		for(int i=0;i<Global.MAX_CHARACTER_SLOT;i++) {
			SlotData sd = Singleton<DataManager>.Instance.GetCharacterSlotData(i);
			if(!sd.isOpen) {
				slotItems[i].SetOpen(false);
			}
			else {
				slotItems[i].SetOpen(true);

				if(sd.allocatedUnitID == UnitID.NONE) {
					slotItems[i].SetEnable(false);
				}
				else {
					slotItems[i].SetEnable(true);
					slotItems[i].SetPortrait(Singleton<DataManager>.Instance.GetCharacterData(sd.allocatedUnitID).unitPortrait);
				}
			}
		}
		UpdateUnitItems();
	}

	public void UpdateUnitItems() {
		for(int i=0;i<SingletonMono<UIManager>.Instance.unitItems.Count;i++) {
			SingletonMono<UIManager>.Instance.unitItems[i].UpdateButton();
		}
	}

	public void ShowPopup(int index = -1) {
		popup.SetActive(true);

		GameObject popupObj = GameObject.Find("/UI Root/Popup/PopupUnit/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popupObj, PopupAnimationType.Open, 0.05f);

		// OnClickClose removes these four handlers; each += here needs that matching -=, because a
		// delegate added twice runs twice.
		PurchasePopup2.closePopupEvent += OnClosePopupEvent;
		PurchasePopup3.closePopupEvent += OnClosePopupEvent;
		ConfirmPopup.closePopupEvent += OnClosePopupEvent;

		DeviceManager.longTouchEvent += OnLongTouchEvent;

		UpdateSlots();
		SetFocus(true);
		DoUnselectedSlotItems(null);

		// -1 means follow the currently selected character button.
		if(index == -1) {
			selectIndex = SingletonMono<UIManager>.Instance.GetSelectedCharacterButtonIndex();
		}
		else {
			selectIndex = index;
		}

		SingletonMono<GameManager>.Instance.SetPausePlayBattle(true);

		slotItems[selectIndex].SetSelected(true);
	}

	/// <summary>
	/// Clears every slot's selection. The slot equal to item becomes selectIndex, and a null item
	/// leaves selectIndex unchanged.
	/// </summary>
	public void DoUnselectedSlotItems(UnitSlotItem item) {
		for(int i=0;i<Global.MAX_CHARACTER_SLOT;i++) {
			slotItems[i].SetSelected(false);

			if(slotItems[i] == item) {
				selectIndex = i;
			}
		}

		UpdateUnitItems();
	}

	void OnCloseConfirm() {
		ConfirmPopup.closePopupEvent -= OnCloseConfirm;
		SetFocus(true);
	}

	public void OnClickClose(bool selectCharacterButton = true) {
		// Closing is refused while every slot is empty; OnCloseConfirm restores focus once the
		// warning closes.
		if(Singleton<DataManager>.Instance.CheckAllSlotEmpty()) {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.CantAllSlotEmpty);
			ConfirmPopup.closePopupEvent += OnCloseConfirm;
			return;
		}

		SetFocus(false);

		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		PurchasePopup3.closePopupEvent -= OnClosePopupEvent;
		ConfirmPopup.closePopupEvent -= OnClosePopupEvent;

		DeviceManager.longTouchEvent -= OnLongTouchEvent;

		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);

		// A pending unallocation restarts the game and view instead of selecting a character or
		// repositioning.
		if(needToRestart) {
			needToRestart = false;
			SingletonMono<GameManager>.Instance.DoRestart();
			SingletonMono<UIManager>.Instance.UpdateView();
		}
		else {
			// selectIndex doubles as the character data index here; the Stat menu opens only when
			// that character has an allocated unit.
			if(selectCharacterButton && Singleton<DataManager>.Instance.GetCharacterData(selectIndex).allocatedUnit != null) {
				SingletonMono<UIManager>.Instance.SetSelectCharacterButton(selectIndex);
				SingletonMono<UIManager>.Instance.ShowMenu(GameMenu.Stat);
			}

			if(needReposition) {
				SingletonMono<UnitManager>.Instance.Reposition();
			}
		}

		Singleton<DataManager>.Instance.userData.SetNeedToSave();

		SingletonMono<UIManager>.Instance.SetUpdateSelectCharacterButton();

		GameObject popupObj = GameObject.Find("/UI Root/Popup/PopupUnit/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(popupObj, PopupAnimationType.Close, 0.0f);
	}
}
