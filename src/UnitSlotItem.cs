/*
 * Shows one character slot in the unit popup: a lock object for closed slots, a portrait and
 * background for filled ones, and a border for the selection. Clicking an open slot clears the
 * others through UnitPopup and selects this one. Selecting refreshes every unit item in UIManager,
 * and OnEnable reapplies the stored selection.
 */
using UnityEngine;

public class UnitSlotItem : MonoBehaviour {
	public UnitID unitID;
	public UISprite portrait;
	public GameObject background;
	public GameObject selectBorder;
	public bool isSelected = false;
	public GameObject close;
	public int index;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		SetSelected(isSelected);
	}

	public void SetPortrait(string s) {
		portrait.spriteName = s;
	}

	public void SetSelected(bool selected) {
		isSelected = selected;
		selectBorder.gameObject.SetActive(isSelected);

		if(selected) {
			for(int i=0;i<SingletonMono<UIManager>.Instance.unitItems.Count;i++) {
				SingletonMono<UIManager>.Instance.unitItems[i].UpdateItem();
			}
		}
	}

	public void OnClickSlot() {
		if(!Singleton<DataManager>.Instance.GetCharacterSlotData(index).isOpen)
			return;

		SingletonMono<UnitPopup>.Instance.DoUnselectedSlotItems(this);
		SetSelected(true);	
	}

	public void SetEnable(bool enable) {
		background.SetActive(enable);
		portrait.gameObject.SetActive(enable);
	}

	public void SetOpen(bool open) {
		close.SetActive(!open);
	}
}
