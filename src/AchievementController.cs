using UnityEngine;

/// <summary>The achievement panel: the menu's reached mission with its rewards, and its claim button.</summary>
public class AchievementController : MonoBehaviour {
	public GameObject achievementPanel;
	public UILabel titleLabel;
	public UILabel conditionLabel;
	public UILabel rewardLabel;

	static AchievementController instance;

	void Awake () {
		instance = this;
	}

	/// <summary>Shows the achievement panel, where a reached mission can be claimed.</summary>
	public static void StartShowSelected () {
		MissionInfo info = ProgressManager.GetMission("upgradebuilding");
		instance.titleLabel.text = info.title;
		instance.conditionLabel.text = info.condition;
		string rewards = string.Empty;
		foreach (MissionReward reward in info.rewards) rewards += (rewards.Length > 0 ? "\n" : string.Empty) + reward.Amount + " " + reward.Type;
		instance.rewardLabel.text = rewards;
		instance.achievementPanel.SetActive(true);
	}

	/// <summary>Claims the reached mission: its rewards go to the hero's coins and gems.</summary>
	public virtual void Claim () {
		MissionInfo info = ProgressManager.GetMission("upgradebuilding");
		if (!info.canClaim) return;
		ProgressManager.ClaimMission(info.id);
		foreach (MissionReward reward in info.rewards) {
			if (reward.Type == "Money") DataManager.hero.Money += reward.Amount;
			else if (reward.Type == "Gem") DataManager.hero.Gem += reward.Amount;
		}
		DataManager.SaveProfile();
		MoneyAndGemScript.SetMoneyAndGem();
		achievementPanel.SetActive(false);
	}
}
