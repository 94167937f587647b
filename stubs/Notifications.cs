// Stand-in for the local-notification plug-in (ELANManager) and the immersive-mode plug-in.
using System.Collections.Generic;
using UnityEngine;

public static class ELANManager
{
	static int lastId;
	static readonly Dictionary<int, (string title, string message, int delay)> scheduled = new Dictionary<int, (string, string, int)>();
	/// <summary>The notifications scheduled now, by id, for the host to show.</summary>
	public static IReadOnlyDictionary<int, (string title, string message, int delay)> Scheduled => scheduled;

	public static int SendNotification(string title, string message, int delay)
	{
		scheduled[++lastId] = (title, message, delay);
		Debug.Log($"[notification] {lastId} in {delay}s: {title} - {message}");
		return lastId;
	}
	public static void CancelLocalNotification(int id) { if (scheduled.Remove(id)) Debug.Log("[notification] cancel " + id); }
	public static void CancelAllNotifications() { scheduled.Clear(); Debug.Log("[notification] cancel all"); }
}

public static class ImmersiveMode
{
	public static void AddCurrentActivity() => Debug.Log("[immersive] AddCurrentActivity");
}
