/*
 * Handles Google Play in-app billing for the jewel packs. Init passes the key to the billing
 * plugin and attaches handlers to its events, and OnDisable detaches the same set. A purchase goes
 * from DoPurchase to purchaseSucceededEvent to DoConsume to consumePurchaseSucceededEvent to
 * UpdateAsset, so jewels are credited only after the store confirms the consume. QueryInventory,
 * run at startup, goes over purchases the store still reports: purchased items are consumed and
 * credited through the same path, and refunded or canceled ones have their jewels taken back by
 * Rollback.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using LitJson;

public class IAPManager : SingletonMono<IAPManager> {

    /// <summary>
    /// Product ids used by QueryInventory, UpdateAsset and Rollback; the number in an id is not the
    /// amount granted, since jewel100 credits 110.
    /// </summary>
    public static string JEWEL100 = "jewel100";
    public static string JEWEL1000 = "jewel1000";
    public static string JEWEL3000 = "jewel3000";
    public static string JEWEL5000 = "jewel5000";
    public static string JEWEL10000 = "jewel10000";
    public static string JEWEL15000 = "jewel15000";
    public static string JEWEL20000 = "jewel20000";

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Init(string key)
    {
        // Called from GameManager's coInitGame with a key from WWWManager; it must run before any
        // purchase or query so the handlers below catch the results.
        Prime31.GoogleIAB.init(key);

        // enable for some helpful logging
        Prime31.GoogleIAB.enableLogging(true);

        // listen to all events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }



    /// <summary>
    /// Detaches exactly the handlers Init attached.
    /// </summary>
    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    public void DoPurchase(string item)
    {
        // The second argument is the developer payload; UpdateAsset credits nothing unless a
        // purchase carries this same string, so the two must stay equal.
        Prime31.GoogleIAB.purchaseProduct(item, "miniwarrior");
    }

    void DoConsume(string item)
    {
        // Consuming lets the product be bought again; the jewels are credited only when
        // consumePurchaseSucceededEvent follows.
        Prime31.GoogleIAB.consumeProduct(item);
    }

    public void QueryInventory()
    {
        // skus to query inventory for
        string[] skus = { JEWEL100, JEWEL1000, JEWEL3000, JEWEL5000, JEWEL10000, JEWEL15000, JEWEL20000 };

        // Results arrive later through queryInventorySucceededEvent or queryInventoryFailedEvent.
        Prime31.GoogleIAB.queryInventory(skus);
    }

    #region Event listeners

    void billingSupportedEvent()
    {
    }

    void billingNotSupportedEvent(string error)
    {
    }

    /// <summary>
    /// Purchased items go through consume and credit again; refunded and canceled ones are taken
    /// back. Any other state, or an empty list, does nothing.
    /// </summary>
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        for (int i = 0; i < purchases.Count; i++)
        {
            if (purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                DoConsume(purchases[i].productId);
            }
            else if (purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Refunded)
            {
                Rollback(purchases[i]);
            }
            else if (purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Canceled)
            {
                Rollback(purchases[i]);
            }
        }
    }

    /// <summary>
    /// Uses the same amounts as UpdateAsset, so a refunded jewel3000 removes 3300; ids not in the
    /// table change nothing.
    /// </summary>
    void Rollback(GooglePurchase purchase)
    {
        if (purchase.productId == JEWEL100)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 110);
        else if (purchase.productId == JEWEL1000)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 1050);
        else if (purchase.productId == JEWEL3000)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 3300);
        else if (purchase.productId == JEWEL5000)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 6000);
        else if (purchase.productId == JEWEL10000)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 13000);
        else if (purchase.productId == JEWEL15000)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 21000);
        else if (purchase.productId == JEWEL20000)
            Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, 30000);
    }

    void UpdateAsset(GooglePurchase purchase)
    {
        // Purchases whose payload differs from the one sent in DoPurchase are ignored.
        if (purchase.developerPayload != "miniwarrior")
            return;

        // Each product credits a fixed amount, for example jewel5000 gives 6000 and jewel20000
        // gives 30000.
        if (purchase.productId == JEWEL100)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 110);
        else if (purchase.productId == JEWEL1000)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 1050);
        else if (purchase.productId == JEWEL3000)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 3300);
        else if (purchase.productId == JEWEL5000)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 6000);
        else if (purchase.productId == JEWEL10000)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 13000);
        else if (purchase.productId == JEWEL15000)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 21000);
        else if (purchase.productId == JEWEL20000)
            Singleton<DataManager>.Instance.IncreaseAsset(AssetType.Jewel, 30000);
    }

    void queryInventoryFailedEvent(string error)
    {
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // No jewels are granted here; crediting waits for the consume to succeed.
        DoConsume(purchase.productId);
    }

    void purchaseFailedEvent(string error, int response)
    {
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        // The only place jewels are credited for a purchase.
        UpdateAsset(purchase);
    }

    void consumePurchaseFailedEvent(string error)
    {
    }
    #endregion
}
