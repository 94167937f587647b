/*
 * Checks the menu's online behaviour: cloud saves against the server, other players' profiles,
 * score reports, launch-count offers, ads, analytics events and notifications. The constructor
 * routes console output into log, so tests can assert on the lines the plug-ins print. Co starts a
 * DataManager coroutine on Managers and runs one frame, which is enough for a server round trip
 * here. Launch stores count - 1, and loading the menu adds one, so the menu sees the count-th
 * launch.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	readonly StringWriter log = new StringWriter();
	public OnlineTests() => Console.SetOut(log);

	static void Co(IEnumerator routine) { Get<DataManager>("Managers").StartCoroutine(routine); Host.Frame(); }
	void Launch(int count) { PlayerPrefs.SetInt("LaunchCount", count - 1); Load("Menu Scene"); }
	/// <summary>
	/// Returns null while the cheer panel is hidden, so asserting on it also checks visibility.
	/// </summary>
	static string Cheer() => Find("Cheer Panel").activeSelf ? Text("Cheer Panel/Message") : null;

	[Fact]
	public void SaveToCloudThenLoadFromCloudGivesTheSavedProfileBack()
	{
		Load("Menu Scene");
		DataManager.fbId = "2001";
		DataManager.hero.Money = 777;
		// Saves 777 to the cloud, then saves 5 locally, so only a load from the cloud can bring
		// 777 back.
		Co(DataManager.SaveToCloud(null));
		DataManager.hero.Money = 5;
		DataManager.SaveProfile();
		Co(DataManager.LoadFromCloud(null));
		Assert.Equal(777, DataManager.hero.Money);
		Assert.Contains("Money=\"777\"", Server.storage["2001"]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ResetCloudDataReplacesTheSavedProfileWithTheCurrentOne()
	{
		Load("Menu Scene");
		DataManager.fbId = "2001";
		DataManager.hero.Level = 9;
		Co(DataManager.SaveToCloud(null));
		DataManager.hero.Level = 1;
		// ResetCloudData uploads the current level 1 over the saved 9, and the next load returns
		// that 1.
		Co(DataManager.ResetCloudData(null));
		Co(DataManager.LoadFromCloud(null));
		Assert.Equal(1, DataManager.hero.Level);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WithNoAnswerFromTheServerTheCloudCallsBackAndTheSaveReportsFailure()
	{
		Load("Menu Scene");
		var answers = new System.Collections.Generic.List<string>();
		var callback = new Boo.Lang.Callable(a => answers.Add(string.Join(",", a)));
		Host.internetReachable = false;
		Co(DataManager.SaveToCloud(callback));
		Co(DataManager.LoadFromCloud(callback));
		Assert.Equal(new[] { "False", "" }, answers);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnotherPlayersProfileLoadsByIdAndNoneGivesNulls()
	{
		Load("Menu Scene");
		DataManager.fbId = "2002";
		DataManager.hero.Level = 4;
		Co(DataManager.SaveToCloud(null));
		HeroProfile hero = null, none = new HeroProfile();
		LevelProfile level = null;
		// The callbacks run when the requests complete on the next frame. An id with no saved
		// profile passes null for the hero.
		CustomManager.LoadOtherProfile("2002", 1, (id, i, h, l) => (hero, level) = (h, l));
		CustomManager.LoadOtherProfile("2003", 1, (id, i, h, l) => none = h);
		Host.Frame();
		Assert.Equal(4, hero.Level);
		Assert.Equal(3, ExpCalculator.GetAllStarFromLevelProfile(level));
		Assert.Null(none);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnlyTheFirstMenuEntryReportsTheScore()
	{
		Load("Menu Scene");
		Load("Menu Scene");
		// Two menu loads count as two launches, but only the first prints ReportScore 1.
		Assert.Single(log.ToString().Split('\n'), l => l.Contains("ReportScore 1"));
		Assert.Equal(2, PlayerPrefs.GetInt("LaunchCount"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EveryThirdLaunchOffersTheRewardThenReviewThenSocialThenNews()
	{
		Server.newsMessage = "New levels!";
		// Launch 6 is a multiple of three with the internet reachable, so the daily reward shows.
		// Day 1 gives 100 coins, which takes money from 500 to 600 in both the saved file and the
		// display.
		Launch(6);
		Assert.Equal("Welcome back! Day 1 in a row: 100 coins.", Text("Reward Panel/Day"));
		Assert.Contains("Money=\"600\"", File.ReadAllText(Path.Combine(data, "Data", "heroprofile.xml")));
		Assert.Equal("600", Text("MoneyAndGem/Display/Money"));
		// Launches 9, 12 and 15 offer the review, then social sign-in, then the server's news once
		// the account is marked connected.
		Launch(9);
		Assert.Equal("Enjoying the game? Please rate it!", Cheer());
		Press("Cheer Panel/ButtonOk");
		Launch(12);
		Assert.Equal("Sign in to play with your friends!", Cheer());
		Press("Cheer Panel/ButtonOk");
		Assert.Equal("SOCIAL", MenuController.GetState());
		PlayerPrefs.SetInt("FacebookConnected", 1);
		Launch(15);
		// The news comes from the server, so it needs one frame more than the other offers.
		Host.Frame();
		Assert.Equal("New levels!", Cheer());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LaunchOffersSkipEarlyOrOfflineLaunchesAndCapTheDaysInARow()
	{
		// Launch 3 is too early and launch 6 is offline, so neither shows the reward.
		Launch(3);
		Assert.False(Find("Reward Panel").activeSelf);
		Host.internetReachable = false;
		Launch(6);
		Assert.False(Find("Reward Panel").activeSelf);
		Host.internetReachable = true;
		// The last reward was yesterday with 7 days stored: the streak goes to 8, but the message
		// is capped at day 5 with 500 coins.
		PlayerPrefs.SetString("DailyRewardDate", DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));
		PlayerPrefs.SetInt("DailyRewardDays", 7);
		Launch(9);
		Assert.Equal("Welcome back! Day 5 in a row: 500 coins.", Text("Reward Panel/Day"));
		Assert.Equal(8, PlayerPrefs.GetInt("DailyRewardDays"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AdsShowUnlessRemoved()
	{
		Launch(4);
		Assert.Contains("[ad] ShowInterstitial", log.ToString());
		PlayerPrefs.SetInt("RemoveAd", 1);
		// Clearing the log makes the next check see only the second launch.
		log.GetStringBuilder().Clear();
		Launch(5);
		Assert.DoesNotContain("[ad]", log.ToString());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GameplayEventsLogAndShowOrHideAds()
	{
		Load("Menu Scene");
		// Clears the startup output so that only the lines from the events below are compared.
		Run(0.1f);
		log.GetStringBuilder().Clear();
		EventManager.OnLoadGamePlay();
		Host.Frame();
		EventManager.OnPause();
		EventManager.OnUnpause();
		EventManager.OnShowResult();
		EventManager.OnExitGameplay();
		// Loading gameplay shows a video whose callback follows after a frame. Pause and results
		// each show an ad, and unpause and exit each hide it. Each of those four also logs its
		// stat line after the ad line.
		Assert.Equal("[ad] ShowVideo,VideoCallback,[ad] ShowAd,[stat] OnPause,[ad] HideAd,[stat] OnUnpause,[ad] ShowAd,[stat] OnShowResult,[ad] HideAd,[stat] OnExitGameplay",
			string.Join(",", log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim())));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PushRegistersTheDeviceWithTheServer()
	{
		Load("Menu Scene");
		PushManager.Register();
		Run(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("PushRegistered"));
		// The device reaches the server with the android platform and the last id the push plug-in
		// registered.
		Assert.Equal(("", "android", PushPlugin.registered.Last()), Server.devices.Single());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LocalNotificationsAreScheduledReplacedByTypeAndCancelled()
	{
		Load("Menu Scene");
		PushManager.CancelAllLocalNotifications();
		// Scheduling a type that is already scheduled replaces it, so daily keeps only Second.
		PushManager.ScheduleLocalNotification("daily", "Come", "First", 60);
		PushManager.ScheduleLocalNotification("daily", "Come", "Second", 60);
		PushManager.ScheduleLocalNotification("farm", "Farm", "Coins", 600);
		Assert.Equal(new[] { "Second", "Coins" }, ELANManager.Scheduled.Values.Select(n => n.message));
		PushManager.CancelLocalNotification("farm");
		Assert.Equal("Second", ELANManager.Scheduled.Values.Single().message);
		PushManager.CancelAllLocalNotifications();
		Assert.Empty(ELANManager.Scheduled);
		Assert.Empty(Host.errors);
	}
}
