// Stand-in for the Google Play billing plug-in (GoogleIAB, GoogleIABManager) and its log helper.
// It answers unpaid: a purchase fails and the inventory is empty, unless a test sets GoogleIAB.paying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>Only a test's own code sets this; nothing else turns payment on.</summary>
	public static bool paying;
	static readonly List<string> owned = new List<string>();

	/// <summary>Unpaid again, nothing owned, no listeners.</summary>
	public static void Reset() { paying = false; owned.Clear(); GoogleIABManager.Reset(); }

	public static void init(string publicKey) { Debug.Log("[billing] init"); GoogleIABManager.Supported(); }

	/// <summary>
	/// The developer payload is ignored here, while the plug-in passes it to the store with the
	/// purchase.
	/// </summary>
	public static void purchaseProduct(string sku, string developerPayload)
	{
		Debug.Log("[billing] purchaseProduct " + sku);
		if (paying && !owned.Contains(sku)) owned.Add(sku);
		GoogleIABManager.Purchased(sku, paying);
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("[billing] consumeProduct " + sku);
		GoogleIABManager.Consumed(sku, owned.Remove(sku));
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("[billing] queryInventory");
		// The sku details list is always empty here, while the plug-in fills it with store details
		// for the queried skus.
		GoogleIABManager.Inventory(owned.Where(skus.Contains).Select(s => new GooglePurchase { productId = s }).ToList());
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
#pragma warning disable CS0067 // never raised: this stand-in always supports billing and its inventory query
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore CS0067

	internal static void Reset()
	{
		billingSupportedEvent = null; billingNotSupportedEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null; queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
	}
	// The plug-in answers on a later frame, as on a device.
	internal static void Supported() => Host.Post(() => billingSupportedEvent?.Invoke());
	internal static void Purchased(string sku, bool ok) => Host.Post(() => { if (ok) purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }); else purchaseFailedEvent?.Invoke("Purchase not made: " + sku); });
	internal static void Consumed(string sku, bool ok) => Host.Post(() => { if (ok) consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }); else consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku); });
	internal static void Inventory(List<GooglePurchase> owned) => Host.Post(() => queryInventorySucceededEvent?.Invoke(owned, new List<GoogleSkuInfo>()));
}

/// <summary>
/// This purchase carries only productId, while the plug-in's purchase also holds fields such as the
/// order id, purchase token and signature.
/// </summary>
public class GooglePurchase
{
	public string productId;
	public override string ToString() => "<GooglePurchase> productId: " + productId;
}

public class GoogleSkuInfo { }

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj) => Debug.Log(obj is IEnumerable e && !(obj is string) ? "[" + string.Join(", ", e.Cast<object>()) + "]" : obj);
	}
}
