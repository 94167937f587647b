/*
 * Tests the menu's social features: sign-in, the friend, world and inbox lists, gifts, invites,
 * posts, picture caching and loading a cloud profile. SignIn loads the menu, presses the social
 * button and waits 1.5 seconds for sign-in. CloudProfile writes a profile to the server under an
 * id, then reloads the local one, so the cloud copy differs from what the menu shows. Rows reads
 * one label from every row of a grid, PressRow clicks a button in the first row, and Popup returns
 * the message text or null when hidden.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	readonly StringWriter log = new StringWriter();
	public SocialTests() => Console.SetOut(log);

	void SignIn() { Load("Menu Scene"); Press("ButtonSOCIAL"); Run(1.5f); }
	static void CloudProfile(string id, int level, int money)
	{
		(DataManager.fbId, DataManager.hero.Level, DataManager.hero.Money) = (id, level, money);
		// LoadFromLocal then restores the local profile, so only the cloud holds the values set
		// above.
		Get<DataManager>("Managers").StartCoroutine(DataManager.SaveToCloud(null));
		DataManager.LoadFromLocal();
	}
	static Transform[] Of(string grid) => Find(grid).transform.Cast<Transform>().ToArray();
	static string Rows(string grid, string label) => string.Join(",", Of(grid).Select(t => t.Find(label).GetComponent<UILabel>().text));
	/// <summary>
	/// Sends OnClick straight to the first row's button, because every row uses the same child
	/// names.
	/// </summary>
	static void PressRow(string grid, string button) { Of(grid)[0].Find(button).gameObject.SendMessage("OnClick"); Run(0.1f); }
	static string Popup() => Find("SS Panel").activeSelf ? Text("SS Panel/Message") : null;

	[Fact]
	public void MovingToTheSocialSpotOpensTheTabAndSignsIn()
	{
		SignIn();
		Assert.True(Find("Right Social Panel").activeSelf);
		Assert.Equal("Friends", Text("Right Social Panel/Tab"));
		Assert.Equal("1001", DataManager.fbId);
		Assert.Equal(1, PlayerPrefs.GetInt("FacebookConnected"));
		Assert.Contains("Level=\"1\"", Server.storage["1001"]);
		Assert.Null(Popup());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OfflineTheSocialTabSaysThereIsNoInternet()
	{
		Host.internetReachable = false;
		SignIn();
		Assert.Equal("No internet connection.", Popup());
		Assert.False(PlayerPrefs.HasKey("FacebookConnected"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFailedSignInSaysSo()
	{
		// Sign-in is given this answer so that it fails.
		SocialHelper.Reset("{\"me\":\"9\"}");
		SignIn();
		Assert.Equal("Sign-in failed.", Popup());
		Assert.Equal(10000, Find("Loading Panel").transform.localPosition.y);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheTabsListFriendsWithTheirSavedLevelTheWorldAndTheGiftSenders()
	{
		Load("Menu Scene");
		CloudProfile("1002", 3, 500);
		Press("ButtonSOCIAL");
		Run(1.5f);
		Assert.Equal("Cid Ranger,Ann Archer,Ben Knight,Sam Player", Rows("Friend Grid", "Name"));
		// Only the friend with a cloud profile shows its level; the others show a dash.
		Assert.StartsWith("-,Level 3  * 3,-,", Rows("Friend Grid", "Detail"));
		// World scores are listed from highest to lowest, ending at 0.
		Assert.Equal("5200,2400,1500,800,300,0", Rows("World Grid", "Score"));
		Assert.Equal("Ann Archer,Cid Ranger", Rows("Inbox Grid", "Name"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AGiftIsSentOnceThenRefusedForTheCoolDown()
	{
		SignIn();
		PressRow("Friend Grid", "ButtonGift");
		Assert.Equal("Gift sent!", Popup());
		PressRow("Friend Grid", "ButtonGift");
		// A second gift within the cool-down is refused, and the button label then shows 86400s.
		Assert.Equal("You sent this friend a gift a short while ago. Try again later.", Popup());
		Assert.Equal("86400s", Of("Friend Grid")[0].Find("ButtonGift/Label").GetComponent<UILabel>().text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AcceptingGiftsAddsTheirGemsAndSaves()
	{
		SignIn();
		Press("ButtonInbox");
		PressRow("Inbox Grid", "ButtonAccept");
		Assert.Equal("You got 1 gems!", Popup());
		PressRow("Inbox Grid", "ButtonAccept");
		// The two gifts give 1 and 3 gems, taking the display from 20 to 24. The inbox ends empty
		// and the saved profile holds the new total.
		Assert.Equal("You got 3 gems!", Popup());
		Assert.Equal("24", Text("MoneyAndGem/Display/Gem"));
		Assert.Empty(Of("Inbox Grid"));
		DataManager.LoadFromLocal();
		Assert.Equal(24, DataManager.hero.Gem);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InvitingAddsTenCoinsAFriend()
	{
		SignIn();
		Press("ButtonInvite");
		Run(0.1f);
		// Three invited friends at ten coins each give 30, taking money from 500 to 530.
		Assert.Equal("Thanks for inviting! You got 30 coins.", Popup());
		Assert.Equal("530", Text("MoneyAndGem/Display/Money"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OfflineInvitesAndPostsFail()
	{
		SignIn();
		Host.internetReachable = false;
		Press("ButtonInvite");
		Press("ButtonPost");
		Run(0.1f);
		// Offline, the invite reports failure for 3 invites and the post fails, so no coins are
		// added and no popup shows.
		Assert.Contains("succeeded = False, totalInvite = 3\nPostOnWall\n[social] PostRecommend\nfailed", log.ToString().Replace("\r", ""));
		Assert.Equal("500", Text("MoneyAndGem/Display/Money"));
		Assert.Null(Popup());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFriendsPictureComesFromTheNetworkThenFromTheCachedFile()
	{
		FriendInfo Row(string id) => Of("Friend Grid").Select(t => t.GetComponent<FriendInfo>()).Single(f => f.id == id);
		SignIn();
		// Friend 1002 has a picture and 1003 has none. The first is cached as img/1002.png, so the
		// second sign-in fetches only 1003 from the network.
		Assert.True(Row("1002").picture);
		Assert.Null(Row("1003").picture);
		Assert.True(File.Exists(Path.Combine(data, "img", "1002.png")));
		log.GetStringBuilder().Clear();
		SignIn();
		Assert.True(Row("1002").picture);
		Assert.DoesNotContain("[server] /1002/picture", log.ToString());
		Assert.Contains("[server] /1003/picture", log.ToString());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PostingAndOpeningThePageReachTheNetwork()
	{
		SignIn();
		Press("ButtonPost");
		Press("ButtonPage");
		Assert.Contains("[social] PostRecommend\nsucceeded\nOpenFacebook\n[social] OpenFacebookURL", log.ToString().Replace("\r", ""));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LoadingMyDataShowsTheCloudProfileAndOkReplacesTheLocalOne()
	{
		Load("Menu Scene");
		CloudProfile("1001", 5, 900);
		Press("ButtonSOCIAL");
		Run(1.5f);
		Press("ButtonLoadData");
		Run(0.1f);
		// The popup reads the profile that CloudProfile wrote. OK replaces and saves the local
		// profile and closes the social panel, as LoadFromLocal then shows.
		Assert.Equal("Saved data found: level 5, 900 coins, 20 gems. Load it?", Popup());
		Press("SS Panel/ButtonOk");
		Run(1);
		Assert.False(Find("Right Social Panel").activeSelf);
		Assert.Equal("900", Text("MoneyAndGem/Display/Money"));
		DataManager.LoadFromLocal();
		Assert.Equal(5, DataManager.hero.Level);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LoadingMyDataWithNoAnswerFromTheServerSaysNoneWasFound()
	{
		SignIn();
		Host.internetReachable = false;
		Press("ButtonLoadData");
		Run(0.1f);
		// Offline, the load request gets no answer and is reported as no saved data.
		Assert.Equal("No saved data found.", Popup());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheShareScreensButtonsReachTheirCallsAndReport()
	{
		Load("Test Scene");
		foreach (var b in new[] { "Connect", "Unlock Achievement", "Share score", "Share recommend", "Invite" }) { Host.PressGui(b); Run(0.1f); }
		Assert.Contains("Did connect", Host.guiLabels);
		Assert.Equal("Login succeeded,[social] PostAchievement,[social] PostScore 100,succeeded,[social] PostRecommend,succeeded,[social] Invite,succeeded=True, totalInvite=3",
			string.Join(",", log.ToString().Split('\n').Where(l => l.StartsWith("[social] P") || l.StartsWith("[social] I") || l.StartsWith("succeeded") || l.StartsWith("Login")).Select(l => l.Trim().Split(" th.")[0])));
		Assert.Empty(Host.errors);
	}
}
