// Stand-in for the Android native plugin's billing (see README.md).
// The store answers unpaid: setup and product details succeed, the inventory owns nothing and a
// purchase fails. Every answer comes a frame after the request.
using System;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	private readonly AndroidInventory inventory = new AndroidInventory();

	public AndroidInventory Inventory {
		get { return inventory; }
	}

	/// <summary>True once the store's setup has answered.</summary>
	public bool IsConnected { get; private set; }

	// The store's products: nothing is owned, so nothing needs to be kept of them.
	public void AddProduct(string sku) {
	}

	public void LoadStore(string base64Key) {
		NextFrame(() => {
			IsConnected = true;
			ActionBillingSetupFinished?.Invoke(new BillingResult(true, null));
		});
	}

	public void RetrieveProducDetails() {
		NextFrame(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, null)));
	}

	public void Purchase(string sku) {
		NextFrame(() => {
			Debug.Log("[store] purchase failed: " + sku);
			ActionProductPurchased?.Invoke(new BillingResult(false, new GooglePurchaseTemplate(sku)));
		});
	}
}

public class AndroidInventory {
	public bool IsProductPurchased(string sku) {
		return false;
	}
}

public class BillingResult {
	public bool isSuccess { get; }
	public GooglePurchaseTemplate purchase { get; }

	internal BillingResult(bool isSuccess, GooglePurchaseTemplate purchase) {
		this.isSuccess = isSuccess;
		this.purchase = purchase;
	}
}

public class GooglePurchaseTemplate {
	public string SKU { get; }

	internal GooglePurchaseTemplate(string sku) {
		SKU = sku;
	}
}
