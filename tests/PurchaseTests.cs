/*
 * Covers in-app purchases through IAPManager: buying, restoring, point balances and offer calls.
 * GoogleIAB.paying decides whether billing answers as paid. Callback turns each call into a line
 * of its name and arguments in calls, and the console log records the billing and plug-in calls.
 * Run(0.1f) gives the asynchronous answers time to arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
	readonly List<string> calls = new List<string>();
	readonly StringWriter log = new StringWriter();

	public PurchaseTests() { Console.SetOut(log); }

	ICallable Callback(string name) => new Callable(args => calls.Add(name + " " + string.Join(" ", args)));

	[Fact]
	public void PurchaseFailsWhenBillingAnswersUnpaid()
	{
		Load("Menu Scene");
		IAPManager.Purchase(0, 1, Callback("ok"), Callback("fail"));
		Run(0.1f);
		// Without paying set, billing answers unpaid, so only the fail callback runs, with failed.
		Assert.Equal(new[] { "fail failed" }, calls);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PaidConsumableIsConsumedFirstAndNonConsumableSucceedsDirectly()
	{
		Load("Menu Scene");
		GoogleIAB.paying = true;
		IAPManager.Purchase(0, 1, Callback("ok"), Callback("fail"));
		Run(0.1f);
		// Item 0, gem_pack_small, is consumed before its ok callback. Item 2, no_ads, is handed on
		// without being consumed.
		Assert.Contains("[billing] consumeProduct gem_pack_small", log.ToString());
		IAPManager.Purchase(2, 1, Callback("ok"), Callback("fail"));
		Run(0.1f);
		Assert.Equal(new[] { "ok 0 1", "ok 2 1" }, calls);
		Assert.DoesNotContain("consumeProduct no_ads", log.ToString());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RestoreCallsBackThenConsumesOrHandsOnEachOwnedItem()
	{
		// Bought in an earlier run, before this one's IAPManager listened.
		GoogleIAB.paying = true;
		GoogleIAB.purchaseProduct("gem_pack_large", "");
		GoogleIAB.purchaseProduct("no_ads", "");
		Load("Menu Scene");
		IAPManager.Restore(Callback("restored"), Callback("restore failed"), Callback("ok"), Callback("fail"));
		Run(0.1f);
		// The restored callback comes first, then ok for item 2 and item 1; only the large gem
		// pack is consumed.
		Assert.Equal(new[] { "restored ", "ok 2 1", "ok 1 1" }, calls);
		Assert.Contains("[billing] consumeProduct gem_pack_large", log.ToString());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GetPointHandsTheBalanceOn()
	{
		Load("Menu Scene");
		Run(0.1f);
		TapjoyAndroid.Earn(40);
		IAPManager.GetPoint(Callback("points"));
		Run(0.1f);
		Assert.Equal(new[] { "points 40" }, calls);
		// The 40 earned points go both to the callback and into tapjoyPoint.
		Assert.Equal(40, IAPManager.tapjoyPoint);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OfferWallAndFullScreenAdReachThePlugIn()
	{
		Load("Menu Scene");
		IAPManager.ShowOffer();
		IAPManager.ShowFullScreenAd();
		Assert.Contains("[tapjoy] showOffers", log.ToString());
		Assert.Contains("[tapjoy] showFullScreenAd", log.ToString());
		Assert.Empty(Host.errors);
	}
}
