/*
 * Handles push registration and local notifications on Android through one persistent instance.
 * Register passes the instance's GameObject name to a Java plugin and enables push. OnRegistered
 * stores the returned device id, then posts it with the app credentials and user id to the server
 * and marks success in PlayerPrefs. Local notifications are keyed by type, and each type's id is
 * kept in PlayerPrefs so it can be cancelled or replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PushManager : MonoBehaviour
{
	[NonSerialized]
	static PushManager instance;
		
	[NonSerialized]
	static string apid;
	
	[NonSerialized]
	static Dictionary<string,int> userInfo = new Dictionary<string,int>();

	void Awake () {
		if (instance != null)  {
			enabled = false;
		}
		else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	void Start () {
	}
	
	public static void Register() {
		AndroidJavaClass _UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject _Activity = _UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass pluginClass = new AndroidJavaClass("th.co.dralano.push.MainActivity");
		pluginClass.SetStatic("gameObjectName", instance.gameObject.name);
		pluginClass.CallStatic("enablePush", _Activity);
	}
	
	public static void ScheduleLocalNotification(String type, String title, String message, int delay) {
		// Cancelling first keeps at most one pending notification per type, and the new id
		// replaces the stored one.
		CancelLocalNotification(type);
		PlayerPrefs.SetInt(("notif_"+type), ELANManager.SendNotification(title, message, delay));
	}
	
	public static void CancelLocalNotification(String type) {
		ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("notif_"+type));
	}
	
	public static void CancelAllLocalNotifications() {
		ELANManager.CancelAllNotifications();
	}
	
	void OnRegistered(String _apid) {
		Debug.Log ("Urban Airship Registered succeeded: APID = " + _apid);
		apid = _apid;
		StartCoroutine (SubmitDevice ());
	}
	
	IEnumerator SubmitDevice() {
		WWWForm form = new WWWForm();
		form.AddField("app_key",DataManager.app.appKey);
		form.AddField("app_secret",DataManager.app.appSecret);
		form.AddField("fbid",SocialManager.meId);
		form.AddField("os","android");
		form.AddField("apid",apid);
		
		string url = DataManager.app.serverURL + "/usage/add";
		WWW www = new WWW(url, form);
		yield return www;
		
		IDictionary result = MiniJSON.Json.Deserialize(www.text) as IDictionary;
		// A response that is not a JSON object ends here without setting PushRegistered.
		if (result == null) yield break;
		Debug.Log(result["status"]);
		if (object.Equals(result["status"], "succeeded"))  PlayerPrefs.SetInt("PushRegistered",1);
	}
	
	
}
