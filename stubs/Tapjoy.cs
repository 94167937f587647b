// Stand-in for the offer-wall plug-in (TapjoyAndroid, TapjoyAndroidManager): a credit balance that
// starts at 0 and that only a test raises (TapjoyAndroid.Earn).
using System;
using UnityEngine;

public static class TapjoyAndroid
{
	public static int balance { get; private set; }

	/// <summary>For tests only: credits the player earned on the offer wall.</summary>
	public static void Earn(int amount) => balance += amount;
	public static void Reset() { balance = 0; TapjoyAndroidManager.Reset(); }

	public static void init(string appId, string secretKey, bool debug) => Debug.Log("[tapjoy] init");
	public static void getTapPoints() { var now = balance; Host.Post(() => TapjoyAndroidManager.Update(now)); }
	public static void spendTapPoints(int amount)
	{
		Debug.Log("[tapjoy] spendTapPoints " + amount);
		if (amount <= balance) balance -= amount; else Debug.Log("[tapjoy] not enough points: " + balance);
	}
	public static void showOffers() => Debug.Log("[tapjoy] showOffers");
	public static void showFullScreenAd() => Debug.Log("[tapjoy] showFullScreenAd");
}

public static class TapjoyAndroidManager
{
	public static event Action<int> getUpdatePointsEvent;
	internal static void Reset() => getUpdatePointsEvent = null;
	internal static void Update(int points) => getUpdatePointsEvent?.Invoke(points);
}
