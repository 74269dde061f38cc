/*
 * Handles one store entry. Entries that are jewel for jewel go to IAPManager with product id
 * "jewel" plus amount, e.g. amount 100 gives "jewel100". Other entries spend amount of needAsset
 * for totalAmount of assetType, or show the NotEnoughRuby notice when DataManager reports too
 * little.
 */
using UnityEngine;

public class StoreItemButton : MonoBehaviour {
	public UILabel title;
	public UILabel bonus;
	public int amount;
	public int totalAmount;
	
	public AssetType assetType = AssetType.Jewel;
	public AssetType needAsset = AssetType.Jewel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClickPurchase() {
		if(needAsset == AssetType.Jewel && assetType == AssetType.Jewel) {
			string id = "jewel" + amount;
			SingletonMono<IAPManager>.Instance.DoPurchase(id);
		} else if(Singleton<DataManager>.Instance.IsConsumeableAsset(needAsset, amount)) {
			Singleton<DataManager>.Instance.ConsumeAsset(needAsset, amount);
			Singleton<DataManager>.Instance.IncreaseAsset(assetType, totalAmount);
		} else {
			SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughRuby);
		}
	}
}
