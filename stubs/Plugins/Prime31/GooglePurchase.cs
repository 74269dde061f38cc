// Stands in for Prime31's GooglePurchase and GoogleSkuInfo: what the inventory query hands back.
namespace Prime31 {
	public class GooglePurchase {
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string productId;
		public GooglePurchaseState purchaseState;
		public string developerPayload;
	}

	// The stand-in has no store catalogue, so no sku details are ever listed.
	public class GoogleSkuInfo { }
}
