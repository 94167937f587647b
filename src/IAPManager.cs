/*
 * Routes in-app purchases either through the GoogleIAB billing plugin or by spending TapjoyAndroid
 * points, and reports outcomes through callbacks stored on one persistent instance. Static entry
 * points such as Purchase, Restore and GetPoint save the caller's callbacks on that instance and
 * start an asynchronous plugin call. The plugin events subscribed in Start later invoke those
 * saved callbacks. Consumable items are consumed before success is reported, so success for them
 * comes from the consume event. Success callbacks receive the item index and a quantity; failure
 * callbacks receive a message string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class IAPManager : MonoBehaviour
{
	[NonSerialized]
	static public int tapjoyPoint;
	
	/// <summary>
	/// Chooses between plugin billing (true) and point spending (false) in Purchase; it starts
	/// true.
	/// </summary>
	bool usingGooglePlay = true;
	
	ICallable callbackGetPoint;
	
	ICallable callbackPurchaseSucceeded;
	ICallable callbackPurchaseFailed;
	
	ICallable callbackRestoreSucceeded;
	ICallable callbackRestoreFailed;
	
	string purchasingItem;

	[NonSerialized]
	static IAPManager instance;
		
	void Awake () {
		// A second copy disables itself and leaves the first in place, so callbacks set by static
		// calls land on one object that survives scene loads.
		if (instance != null)  {
			enabled = false;
		}
		else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	void Start () {
		string androidKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		// Purchase and consume events drive the stored purchase callbacks; inventory events drive
		// the restore callbacks.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent += purchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
        GoogleIAB.init(androidKey);
		
		TapjoyAndroid.init("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", true);
		TapjoyAndroidManager.getUpdatePointsEvent += UpdatePointEvent;
		
		// The balance is requested without a callback, so the reply only refreshes tapjoyPoint.
		GetPoint(null);
	}
	
	/// <summary>
	/// index selects an entry of DataManager.iap.items. quantity is used only by the points branch,
	/// because the billing events always report a quantity of 1.
	/// </summary>
	public static void Purchase(int index, int quantity, ICallable success, ICallable fail) {
		if (instance.usingGooglePlay) {
			instance.callbackPurchaseSucceeded = success;	
			instance.callbackPurchaseFailed = fail;
			// The result arrives later through purchaseSuccessful or purchaseFailed, which use the
			// callbacks just stored; another Purchase before then replaces them.
			GoogleIAB.purchaseProduct(DataManager.iap.items[index].ID, string.Empty);
		}
		else {
			// Cost is Credit times quantity: Credit 50 and quantity 3 need 150 points, so a
			// balance of 200 drops to 50 and success gets {index, 3}.
			int creditNeeded = (DataManager.iap.items[index].Credit)*quantity;
			if (tapjoyPoint >= creditNeeded) {
				TapjoyAndroid.spendTapPoints(creditNeeded);
				// The local balance is reduced at once instead of waiting for a new point query.
				tapjoyPoint = tapjoyPoint - creditNeeded;	
				success.Call(new object[]{index, quantity});
			} else {
				fail.Call(new object[]{"Not enough credit"});
			}
		}
	}
	
	/// <summary>
	/// Purchase callbacks are stored too, because restored non-consumables report through
	/// purchaseSuccess and restored consumables report through the consume event.
	/// </summary>
	public static void Restore(ICallable restoreSuccess, ICallable restoreFail, ICallable purchaseSuccess, ICallable purchaseFail) {
		instance.callbackRestoreSucceeded = restoreSuccess;
		instance.callbackRestoreFailed = restoreFail;
		instance.callbackPurchaseSucceeded = purchaseSuccess;
		instance.callbackPurchaseFailed = purchaseFail;
		
		
		string [] skus = new string[DataManager.iap.items.Count];
		for (int i = 0; i < DataManager.iap.items.Count; i++) {
			skus[i] = DataManager.iap.items[i].ID;	
		}
		GoogleIAB.queryInventory(skus); 
	}
	
	void billingSupportedEvent() {
		Debug.Log("billingSupportedEvent");
	}
	
	
	void billingNotSupportedEvent( string error ) {
		Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	
	/// <summary>
	/// Consumable is compared with the string "true"; any other value counts as non-consumable, and
	/// success is reported at once.
	/// </summary>
	void purchaseSuccessful(GooglePurchase purchase) {
		int index = GetProductIndex(purchase.productId);
		if (DataManager.iap.items[index].Consumable == "true") {
			GoogleIAB.consumeProduct( purchase.productId );
		}
		else {
			callbackPurchaseSucceeded.Call(new object[]{index, 1});
		}
	}
	
	
	void purchaseFailed( string error ) {
		callbackPurchaseFailed.Call(new object[]{"failed"});
	}
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase ) {
		int index = GetProductIndex(purchase.productId);
		callbackPurchaseSucceeded.Call(new object[]{index, 1});
		Debug.Log("consumePurchaseSucceededEvent: " + purchase );
	}
	
	
	void consumePurchaseFailedEvent( string error ) {
		callbackPurchaseFailed.Call(new object[]{"failed"});
		Debug.Log("consumePurchaseFailedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( System.Collections.Generic.List<GooglePurchase> purchases, System.Collections.Generic.List<GoogleSkuInfo> skus ) {
		// Restore success fires before any purchase is replayed, so its callback runs ahead of the
		// per-item purchase callbacks.
		callbackRestoreSucceeded.Call(new object[0]);
		for (int i = 0; i < purchases.Count; i++) {
			int index = GetProductIndex(purchases[i].productId);
			if (DataManager.iap.items[index].Consumable == "true") {
				GoogleIAB.consumeProduct( purchases[i].productId );
			}
			else {
				callbackPurchaseSucceeded.Call(new object[]{index, 1});
			}
		}
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
	}
	
	
	void queryInventoryFailedEvent( string error ) {
		callbackRestoreFailed.Call(new object[0]);
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}
	
	public static void ShowOffer() {
		TapjoyAndroid.showOffers();
	}
	
	public static void ShowFullScreenAd() {
		TapjoyAndroid.showFullScreenAd();
	}
	
	public static void GetPoint(ICallable callback) {
		instance.callbackGetPoint = callback;
		TapjoyAndroid.getTapPoints();	
	}
	
	/// <summary>
	/// Unlike the points branch of Purchase, this leaves tapjoyPoint unchanged.
	/// </summary>
	public static void SpendPoint(int val) {
		TapjoyAndroid.spendTapPoints(val);	
	}
	
	/// <summary>
	/// The callback is not cleared, so every later point update calls it again. It runs before
	/// tapjoyPoint is updated, so the static field still holds the old balance at that moment.
	/// </summary>
	void UpdatePointEvent( int point ) {
		if (callbackGetPoint != null) callbackGetPoint.Call(new object[]{point});
		tapjoyPoint = point;
	}
	
	/// <summary>
	/// Linear search for the first item whose ID matches; an unmatched id yields 0, the first
	/// item's index.
	/// </summary>
	public virtual int GetProductIndex(string productId) {
		int index = 0;
		for (int i = 0; i < DataManager.iap.items.Count; i++) {
			if (productId == DataManager.iap.items[i].ID) {
				index = i;
				break;
			}
		}
		return index;
	}
}
