// Stand-in for the Android native plugin's billing (see README.md).
// The store answers unpaid: setup and product details succeed, the inventory owns nothing and a
// purchase fails. Every answer comes a frame after the request.
// FOR TESTS ONLY: AndroidInAppPurchaseManager.Paid = true makes the account own every registered
// product and purchases succeed. The game's code never sets it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	/// <summary>For tests only: the account has paid for every product. Never set by the game.</summary>
	public static bool Paid;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	private readonly AndroidInventory inventory = new AndroidInventory();

	public AndroidInventory Inventory {
		get { return inventory; }
	}

	/// <summary>True once the store's setup has answered.</summary>
	public bool IsConnected { get; private set; }

	public void AddProduct(string sku) {
		inventory.products.Add(sku);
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
			Debug.Log((Paid ? "[store] purchased: " : "[store] purchase failed: ") + sku);
			ActionProductPurchased?.Invoke(new BillingResult(Paid, new GooglePurchaseTemplate(sku)));
		});
	}
}

public class AndroidInventory {
	internal readonly List<string> products = new List<string>();

	public bool IsProductPurchased(string sku) {
		return AndroidInAppPurchaseManager.Paid && products.Contains(sku);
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
