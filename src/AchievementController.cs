using UnityEngine;

public class AchievementController : MonoBehaviour {
	public GameObject achievementPanel;

	static AchievementController instance;

	void Awake () {
		instance = this;
	}

	/// <summary>Shows the achievement panel, where a reached mission can be claimed.</summary>
	public static void StartShowSelected () {
		instance.achievementPanel.SetActive(true);
	}
}
