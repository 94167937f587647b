// Stand-in for the ad plug-in (AdManager) and the analytics plug-in (StatManager): both log what they are asked.
using System;
using UnityEngine;

public static class AdManager
{
	public static void ShowInterstitial() => Debug.Log("[ad] ShowInterstitial");
	/// <summary>The video ends on the next frame and then calls onEnd.</summary>
	public static void ShowVideo(Action onEnd) { Debug.Log("[ad] ShowVideo"); Host.Post(() => onEnd?.Invoke()); }
	public static void HideAd() => Debug.Log("[ad] HideAd");
	public static void ShowAd() => Debug.Log("[ad] ShowAd");
}

public static class StatManager
{
	public static void StartSession() => Debug.Log("[stat] StartSession");
	public static void LogEvent(string name) => Debug.Log("[stat] " + name);
	public static void LogEvent(string category, string action, int value) => Debug.Log($"[stat] {category} {action} {value}");
}
