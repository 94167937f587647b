using UnityEngine;

/// <summary>The daily reward popup for the days in a row the player has come back.</summary>
public class DailyRewardController : MonoBehaviour {
	public GameObject rewardPanel;
	public UILabel dayLabel;

	static DailyRewardController instance;

	void Awake () {
		instance = this;
		rewardPanel.SetActive(false);
	}

	public static void Show (int day) {
		instance.dayLabel.text = TextManager.GetText("DailyReward").Replace("[day]", day + string.Empty);
		instance.rewardPanel.SetActive(true);
	}

	public virtual void ClosePopup () {
		rewardPanel.SetActive(false);
	}
}
