// Stands in for Prime31's GoogleIAB: billing that answers unpaid; owned purchases come only from a test.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public static class GoogleIAB {
		static bool logging;
		static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		// There is no store to connect to.
		public static void init(string publicKey) {
			Log("init");
		}

		public static void enableLogging(bool shouldEnable) {
			logging = shouldEnable;
		}

		public static void purchaseProduct(string sku, string developerPayload) {
			Log("purchaseProduct " + sku + ": unpaid");
			GoogleIABManager.purchaseFailed("Billing unavailable: no store here", 3);
		}

		public static void queryInventory(string[] skus) {
			Log("queryInventory: " + owned.Count + " owned");
			GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>());
		}

		public static void consumeProduct(string sku) {
			GooglePurchase purchase = owned.Find(p => p.productId == sku);
			Log("consumeProduct " + sku + (purchase == null ? ": not owned" : ""));
			if (purchase == null) {
				GoogleIABManager.consumePurchaseFailed("Item not owned: " + sku);
			} else {
				owned.Remove(purchase);
				GoogleIABManager.consumePurchaseSucceeded(purchase);
			}
		}

		// For tests only: the one way an owned purchase gets here.
		public static void AddOwnedPurchaseForTest(GooglePurchase purchase) {
			owned.Add(purchase);
		}

		static void Log(string message) {
			if (logging) Debug.Log("GoogleIAB: " + message);
		}
	}
}
