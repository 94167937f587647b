/*
 * Debug panel that drives social and sharing calls from buttons drawn each OnGUI pass. Connect's
 * boolean return is shown in the label, while login success or failure comes back through
 * SucceededHandler or FailedHandler. Score and recommend posts share DialogHandler, and invites
 * hand a success flag and invite count to InviteHandler.
 */
using System;
using UnityEngine;

[Serializable]
public class TestShare : MonoBehaviour {
	public GUISkin skin;

	private string debugMsg;

	public TestShare() {
		debugMsg = "Debug";
	}

	public virtual void Start() {
	}

	public virtual void OnGUI() {
		GUI.skin = skin;
		GUILayout.BeginArea(new Rect(20, 10, 200, 600));
		
		if (GUILayout.Button("Connect")) {
			if (SocialManager.Connect(SucceededHandler, FailedHandler)) {
				debugMsg = "Did connect";
			} else {
				debugMsg = "Didn't connect";
			}
		}
			
		if (GUILayout.Button("Unlock Achievement")) {
			// The null callback means no result of this post is logged.
			ShareManager.PostAchievement("th.co.dralano.proengine.firsttime", null);
		}
			
		if (GUILayout.Button("Share score")) {
			ShareManager.PostScore(100, DialogHandler);
		}

		if (GUILayout.Button("Share recommend")) {
			ShareManager.PostRecommend(DialogHandler);
		}
		
		if (GUILayout.Button("Invite")) {
			ShareManager.Invite(InviteHandler);
		}

		GUILayout.Label(debugMsg);

		GUILayout.EndArea();
	}

	/// <summary>
	/// Only logs; the invite count is not shown in the panel label.
	/// </summary>
	public virtual void InviteHandler(bool succeeded, int totalInvite) {
		Debug.Log("succeeded=" + succeeded + ", totalInvite=" + totalInvite);
	}

	public virtual void DialogHandler(bool succeeded) {
		if (succeeded) {
			Debug.Log("succeeded");
		} else {
			Debug.Log("failed");
		}
	}

	public virtual void SucceededHandler () {
	    Debug.Log("Login succeeded");
	}

	public virtual void FailedHandler (string error) {
	    Debug.Log(error);
	}

	public virtual void Main() {
	}
}
