// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). A store that never pays: billing starts, queries list the products asked about (their ids) and no
// purchases, and every purchase fails through purchaseFailedEvent.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase
{
	public string productId;
	public string purchaseToken;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public string description;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported()
	{
		billingSupportedEvent?.Invoke();
	}

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		queryInventorySucceededEvent?.Invoke(purchases, skus);
	}

	internal static void PurchaseFailed(string message, int response)
	{
		purchaseFailedEvent?.Invoke(message, response);
	}

	internal static void ConsumePurchaseFailed(string message)
	{
		consumePurchaseFailedEvent?.Invoke(message);
	}
}

public static class GoogleIAB
{
	/// <summary>Billing response code for a product the store does not offer.</summary>
	const int kItemUnavailable = 4;

	public static void init(string publicKey)
	{
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), skus.Select(sku => new GoogleSkuInfo { productId = sku }).ToList());
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.PurchaseFailed(sku, kItemUnavailable);
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.ConsumePurchaseFailed(sku);
	}
}
