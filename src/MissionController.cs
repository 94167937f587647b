using UnityEngine;

/// <summary>Reports the menu's mission, repairing and upgrading buildings, to ProgressManager.</summary>
public class MissionController : MonoBehaviour {
	static bool isUpdate;

	public static void ReportMenuMission () {
		isUpdate = ProgressManager.ReportMission("upgradebuilding", 1);
	}

	/// <summary>Whether the last report reached a mission's target.</summary>
	public static bool GetIsUpdate () {
		return isUpdate;
	}
}
