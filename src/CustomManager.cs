/*
 * Fetches another player's saved cloud data for a given fbId and returns the parsed hero and level
 * profiles through a callback. fbId and index are passed back unchanged so the caller can match
 * each reply to its request. The static entry point runs the request as a coroutine on the one
 * surviving instance, so Awake must have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;
using MiniJSON;

[Serializable]
public class CustomManager : MonoBehaviour
{
	private string profileSeparator = "[End of ProEngine Profile]";
	
	[NonSerialized]
	static CustomManager instance;
	
	public static void LoadOtherProfile(string fbId, int index, Action<string, int, HeroProfile, LevelProfile> callback) {
		instance.StartCoroutine(instance.LoadData(fbId, index, callback));
	}
	
	void Awake()
	{
		if (instance != null) {
			this.enabled = false;
			return;
		}

		DontDestroyOnLoad(this.gameObject);
		instance = this;
	}
	
	IEnumerator LoadData(string fbId, int index, Action<string, int, HeroProfile, LevelProfile> callback) {
		var form = new WWWForm();
		
		form.AddField("app_key", DataManager.app.appKey);
		form.AddField("app_secret", DataManager.app.appSecret);
		form.AddField("fbid", fbId);
		
		var w = new WWW(DataManager.app.serverURL + "/storage/load", form);
		yield return w;
		
		HeroProfile hero = null;
		LevelProfile level = null;
		
		var result = Json.Deserialize(w.text) as System.Collections.IDictionary;
		// If the status is not "succeeded" or the reply does not parse, both profiles stay null
		// and the callback still fires. A zero row count gives the same nulls, but ends early.
		if (result != null && RuntimeServices.EqualityOperator(result["status"], "succeeded")) {
			if (RuntimeServices.EqualityOperator(result["num_rows"], 0)) {
				callback(fbId, index, null, null);
				yield break;
			}
			
			// The saved blob is split on the separator DataManager.SaveToCloud writes after each
			// profile. Part 1 is the hero and part 2 the level; part 0, the player profile, is
			// skipped.
			var separator = new string[] { profileSeparator };
			var profiles = (result["data"] as string).Split(separator, StringSplitOptions.None);
				
			hero = new HeroProfile();
			hero.Init(profiles[1]);
			
			level = new LevelProfile();
			level.Init(profiles[2]);
		}

		callback(fbId, index, hero, level);
	}
}
