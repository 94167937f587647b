using UnityEngine;

/// <summary>The daily reward popup for the days in a row the player has come back; it gives that day's coins.</summary>
public class DailyRewardController : MonoBehaviour {
	public GameObject rewardPanel;
	public UILabel dayLabel;
	/// <summary>The coins given on days 1 to 5 in a row.</summary>
	public int[] coins = { 100, 200, 300, 400, 500 };

	static DailyRewardController instance;

	void Awake () {
		instance = this;
		rewardPanel.SetActive(false);
	}

	public static void Show (int day) {
		int reward = instance.coins[day - 1];
		instance.dayLabel.text = TextManager.GetText("DailyReward").Replace("[day]", day + string.Empty).Replace("[coins]", reward + string.Empty);
		DataManager.LoadProfile();
		DataManager.hero.Money += reward;
		DataManager.SaveProfile();
		MoneyAndGemScript.SetMoneyAndGem();
		instance.rewardPanel.SetActive(true);
	}

	public virtual void ClosePopup () {
		rewardPanel.SetActive(false);
	}
}
