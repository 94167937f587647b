// Stand-in for the social network plug-in (SocialManager, SocialHelper, ShareManager, UserInfo,
// RequestInfo). Its users, scores, friends and waiting gifts come from the "social" section of
// stubsettings.json beside the program; answers arrive on a later frame, as on a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class UserInfo { public string id, first_name, last_name; public int score; }
public class RequestInfo { public string id, sender, detail; }

public static class SocialManager
{
	public static string meId;

	/// <summary>Always true (the call was made); the sign-in's outcome arrives later through the handlers.</summary>
	public static bool Connect(Action onSucceeded, Action<string> onFailed)
	{
		SignIn(ok => { if (ok) onSucceeded?.Invoke(); else onFailed?.Invoke("Cannot reach the social network"); });
		return true;
	}

	internal static void SignIn(Action<bool> answer)
	{
		var me = SocialHelper.Data.me;
		var ok = Application.internetReachability != NetworkReachability.NotReachable && SocialHelper.Data.users.Exists(u => u.id == me);
		Host.Post(() => { if (ok) meId = me; answer(ok); });
	}
}

public static class SocialHelper
{
	internal class User { public string id, first_name = "", last_name = ""; public int score; public List<string> friends = new List<string>(); }
	internal class Gift { public string id, sender, receiver, detail = ""; }
	internal class Settings { public string me; public double giftCoolDown; public List<User> users = new List<User>(); public List<Gift> gifts = new List<Gift>(); }

	public static List<UserInfo> topFriend = new List<UserInfo>(), topWorld = new List<UserInfo>();
	public static List<RequestInfo> gift = new List<RequestInfo>();
	static Settings data;
	static readonly Dictionary<string, DateTime> lastGift = new Dictionary<string, DateTime>();
	static int sent;
	internal static Settings Data => data ??= Load(null);
	internal static User Me => Data.users.Find(u => u.id == SocialManager.meId);

	/// <summary>Signed out, with the settings read again: from stubsettings.json, or from socialJson
	/// (the same shape as the file's "social" section) when a test gives it.</summary>
	public static void Reset(string socialJson = null)
	{
		data = Load(socialJson);
		SocialManager.meId = null;
		lastGift.Clear();
		topFriend = new List<UserInfo>(); topWorld = new List<UserInfo>(); gift = new List<RequestInfo>();
	}

	static Settings Load(string json)
	{
		var file = Path.Combine(AppContext.BaseDirectory, "stubsettings.json");
		if (json == null && File.Exists(file) && JsonDocument.Parse(File.ReadAllText(file)).RootElement.TryGetProperty("social", out var s)) json = s.GetRawText();
		return json == null ? new Settings() : JsonSerializer.Deserialize<Settings>(json, new JsonSerializerOptions { IncludeFields = true }) ?? new Settings();
	}

	static List<UserInfo> Top(IEnumerable<User> users, int count) => users.OrderByDescending(u => u.score).Take(count)
		.Select(u => new UserInfo { id = u.id, first_name = u.first_name, last_name = u.last_name, score = u.score }).ToList();

	public static void Login(Action<bool> answer) => SocialManager.SignIn(ok => answer?.Invoke(ok));

	/// <summary>The user and the user's friends, highest score first.</summary>
	public static void GetTopFriend(Action done, int count) => Host.Post(() =>
	{
		var me = Me;
		topFriend = me == null ? new List<UserInfo>() : Top(Data.users.Where(u => u == me || me.friends.Contains(u.id)), count);
		done?.Invoke();
	});

	public static void GetTopWorld(Action done, int count) => Host.Post(() => { topWorld = Me == null ? new List<UserInfo>() : Top(Data.users, count); done?.Invoke(); });

	/// <summary>The gifts waiting for the user.</summary>
	public static void GetGift(Action done) => Host.Post(() =>
	{
		gift = Data.gifts.Where(g => Me != null && g.receiver == Me.id).Select(g => new RequestInfo { id = g.id, sender = g.sender, detail = g.detail ?? "" }).ToList();
		done?.Invoke();
	});

	public static void SendScore(int score) { var me = Me; if (me != null) me.score = score; }

	/// <summary>Answers (true, 0), or (false, seconds left) for a second gift to one friend within the cool-down.</summary>
	public static void SendGift(Action<bool, int> answer, string friendId)
	{
		var me = Me;
		var key = me?.id + "/" + friendId;
		var now = DateTime.UtcNow;
		int left = me == null ? 0 : lastGift.TryGetValue(key, out var at) ? (int)Math.Ceiling(Data.giftCoolDown - (now - at).TotalSeconds) : 0;
		var ok = me != null && left <= 0;
		if (ok)
		{
			lastGift[key] = now;
			string id;
			do id = "sent" + ++sent; while (Data.gifts.Exists(g => g.id == id));
			Data.gifts.Add(new Gift { id = id, sender = me.id, receiver = friendId });
		}
		Host.Post(() => answer?.Invoke(ok, ok ? 0 : left));
	}

	/// <summary>Removes the gift and answers (true, its detail: "" or "Diamond=N"); (false, "not found") otherwise.</summary>
	public static void AcceptGift(Action<bool, string> answer, string reqId)
	{
		var me = Me;
		var g = Data.gifts.Find(x => me != null && x.id == reqId && x.receiver == me.id);
		if (g != null) Data.gifts.Remove(g);
		Host.Post(() => answer?.Invoke(g != null, g != null ? g.detail ?? "" : "not found"));
	}
}

public static class ShareManager
{
	/// <summary>Posts and invites go through only online and signed in.</summary>
	static bool Reached => Application.internetReachability != NetworkReachability.NotReachable && SocialHelper.Me != null;
	static void Answer(Action<bool> answer) { var ok = Reached; Host.Post(() => answer?.Invoke(ok)); }

	public static void ReportScore(int score) => Debug.Log("[social] ReportScore " + score);
	public static void PostAchievement(string id, Action<bool> answer) { Debug.Log("[social] PostAchievement " + id); Answer(answer); }
	public static void PostScore(int score, Action<bool> answer) { Debug.Log("[social] PostScore " + score); Answer(answer); }
	public static void PostRecommend(Action<bool> answer) { Debug.Log("[social] PostRecommend"); Answer(answer); }

	/// <summary>Answers (true, friends chosen), false offline or signed out: the user chooses all of the user's friends.</summary>
	public static void Invite(Action<bool, int> answer)
	{
		Debug.Log("[social] Invite");
		var chosen = SocialHelper.Me?.friends.Count ?? 0;
		var ok = Reached;
		Host.Post(() => answer?.Invoke(ok, chosen));
	}

	public static void OpenFacebookURL() => Debug.Log("[social] OpenFacebookURL");
}
