/*
 * Debug panel for the "killorc" mission: Start loads the saved profile, then each OnGUI pass draws
 * buttons that report progress, print the mission's fields and claim it. The canClaim field keeps
 * state between frames; it is set only by Debug Info and cleared after a claim.
 */
using System;
using UnityEngine;

[Serializable]
public class TestProgress : MonoBehaviour {
	public GUISkin skin;

	private string debugMsg;
	private bool canClaim;

	public TestProgress() {
		debugMsg = string.Empty;
	}

	public virtual void Start() {
		DataManager.LoadProfile();
	}

	public virtual void OnGUI() {
		GUI.skin = skin;
		GUILayout.BeginArea(new Rect(20, 10, 200, 600));
		
		if (GUILayout.Button("killorc 10")) {
			// Concatenating string.Empty turns whatever ReportMission returns into its text form
			// for the label.
			debugMsg = ProgressManager.ReportMission("killorc", 10) + string.Empty;
		}
			
		if (GUILayout.Button("killorc 100")) {
			debugMsg = ProgressManager.ReportMission("killorc", 100) + string.Empty;
		}

		if (GUILayout.Button("Debug Info")) {
			MissionInfo info = ProgressManager.GetMission("killorc");
			debugMsg = "id = " + info.id + "\n";
			debugMsg += "title = " + info.title + "\n";
			debugMsg += "condition = " + info.condition + "\n";
			debugMsg += "level = " + info.level + "\n";
			debugMsg += "done = " + info.done + "\n";
			debugMsg += "target = " + info.target + "\n";
			debugMsg += "canClaim = " + info.canClaim + "\n";
			debugMsg += "completed = " + info.completed + "\n";
			
			for (int i = 0; i < info.rewards.Count; i++) {
				debugMsg += "reward = " + info.rewards[i].Type + " " + info.rewards[i].Amount + "\n";
			}
			
			canClaim = info.canClaim;
		}

		// canClaim is a copy from the last Debug Info press, so further progress reports do not
		// refresh it.
		if (canClaim) {
			if (GUILayout.Button("Claim Harvest")) {
				ProgressManager.ClaimMission("killorc");
				debugMsg = "claimed";
				canClaim = false;
			}	
		}

		GUILayout.Label(debugMsg);

		GUILayout.EndArea();
	}

	public virtual void Main() {
	}
}
