/*
 * Reacts to app lifecycle events by showing ads, prompts and news, and by logging analytics. A
 * launch counter in PlayerPrefs decides which prompt appears. The first EventManager to wake is
 * kept across scenes; later copies disable themselves. Static handlers use that instance only to
 * run the news coroutine and the video callback.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using MiniJSON;

[Serializable]
public class EventManager : MonoBehaviour
{
	[NonSerialized]
	static EventManager instance;
		
	void Awake()
	{
		if (instance != null) {
			this.enabled = false;
			return;
		}
		
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		
		ImmersiveMode.AddCurrentActivity();
	}
		
	// EVENT Mark 01 : การเข้าจอเมนู
	public static void OnEnterMenu() {
		// GetInt returns 0 for a missing key, so the first call stores 1 and triggers the one-time
		// score report.
		PlayerPrefs.SetInt("LaunchCount", PlayerPrefs.GetInt("LaunchCount") + 1);
		
		if (PlayerPrefs.GetInt("LaunchCount") == 1)
			ShareManager.ReportScore(1);
		
		// The prompt branch runs only when online and on launches 6, 9, 12 and so on. It shows the
		// first of these that applies: a daily reward capped at 5, a review request, a social
		// request, or news.
		if (Application.internetReachability != NetworkReachability.NotReachable
			&& PlayerPrefs.GetInt("LaunchCount") > 3 && PlayerPrefs.GetInt("LaunchCount") % 3 == 0) {
			var reward = RewardManager.GetDailyReward();
			if (reward > 0) {
				if (reward > 5) reward = 5;
				DailyRewardController.Show(reward);
			}
			else if (!PlayerPrefs.HasKey("GameReviewed"))
				CheerController.Cheer(0, "http://links.example/untold-legend-3", TextManager.GetText("AskForReview"), null, OpenReviewHandler);
			else if (!PlayerPrefs.HasKey("FacebookConnected"))
				CheerController.Cheer(0, "social", TextManager.GetText("AskForSocial"), null, null);
			else
				instance.StartCoroutine(instance.GetNews());
		}
		
		// Interstitials start from the fourth launch unless the RemoveAd key is present.
		if (!PlayerPrefs.HasKey("RemoveAd") && PlayerPrefs.GetInt("LaunchCount") > 3)
			AdManager.ShowInterstitial();
		
		StatManager.StartSession();
		StatManager.LogEvent("OnEnterMenu");
	}
		
	// EVENT Mark 02 : การออกเมนู
	public static void OnExitMenu() {
	}
		
	// EVENT Mark 03 : การเข้าจอเล่น
	public static void OnEnterGameplay() {
	}
		
	// EVENT Mark 04 : การโหลดเสร็จในจอเล่น
	public static void OnLoadGamePlay() {
		if(!PlayerPrefs.HasKey("RemoveAd"))
			AdManager.ShowVideo(delegate() { instance.VideoCallback(); });
	}
	
	// EVENT Mark 05 : การออกจากการเล่น
	public static void OnExitGameplay() {
		if (!PlayerPrefs.HasKey("RemoveAd"))
			AdManager.HideAd();
		
		StatManager.LogEvent("OnExitGameplay");
	}
		
	// EVENT Mark 06 : การออกจากหน้าสรุปผล
	public static void OnShowResult() {
		if (!PlayerPrefs.HasKey("RemoveAd"))
			AdManager.ShowAd();
		
		StatManager.LogEvent("OnShowResult");
	}
		
	// EVENT Mark 07 : การหยุดชั่วคราว
	public static void OnPause() {
		if (!PlayerPrefs.HasKey("RemoveAd"))
			AdManager.ShowAd();
		
		StatManager.LogEvent("OnPause");
	}
	
	// EVENT : ยกเลิกการหยุดชั่วคราว
	public static void OnUnpause() {
		if (!PlayerPrefs.HasKey("RemoveAd"))
			AdManager.HideAd();
		
		StatManager.LogEvent("OnUnpause");
	}
		
	// EVENT : ตัวละครตาย
	public static void OnEnterPopupDead() {
		StatManager.LogEvent("OnEnterPopupDead");
	}
		
	// EVENT : หมดการตายของตัวละคร
	public static void OnExitPopupDead() {
		StatManager.LogEvent("OnExitPopupDead");
	}
	
	//****** Static Function ****************************************************************
		
	static void DoNothingForCheer(bool val) {
	}
		
	/// <summary>
	/// Accepting sets GameReviewed, which stops the review request in OnEnterMenu from showing
	/// again.
	/// </summary>
	static void OpenReviewHandler(bool ok) {
		if(ok) PlayerPrefs.SetInt("GameReviewed", 1);
	}
		
	public void VideoCallback() {
		Debug.Log ("VideoCallback");
	}
	
	//****** Coroutine **********
	IEnumerator GetNews() {
		var form = new WWWForm();
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		
		var url = DataManager.app.serverURL + "/news/get";
		
		var www = new WWW(url, form);
		
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error)) {
			yield break;
		}
		
		var response = Json.Deserialize(www.text) as System.Collections.IDictionary;
		
		var data = response["data"] as System.Collections.IDictionary;
		
		if (RuntimeServices.EqualityOperator(response["status"], "failed")) {
			yield break;
		}
		
		if (RuntimeServices.ToBool(data["image"])) {
			var request = new WWW(data["image"] as string);
			yield return request;
			
			if (!string.IsNullOrEmpty(request.error)) {
				yield break;
			}
			
			CheerController.Cheer(1, data["url"] as string, data["message"] as string
				, request.texture, DoNothingForCheer);
		}
		else {
			CheerController.Cheer(0, data["url"] as string, data["message"] as string
				, null, DoNothingForCheer);
		}
	}
}
