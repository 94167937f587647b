using System;
using UnityEngine;

/// <summary>Counts the days in a row the player comes back, in PlayerPrefs.</summary>
public class RewardManager : MonoBehaviour {
	/// <summary>The days in a row, counting today; 0 when it was already given today.</summary>
	public static int GetDailyReward () {
		DateTime today = DateTime.Today;
		string last = PlayerPrefs.GetString("DailyRewardDate");
		if (last == today.ToString("yyyyMMdd")) return 0;
		int days = last == today.AddDays(-1).ToString("yyyyMMdd") ? PlayerPrefs.GetInt("DailyRewardDays") + 1 : 1;
		PlayerPrefs.SetString("DailyRewardDate", today.ToString("yyyyMMdd"));
		PlayerPrefs.SetInt("DailyRewardDays", days);
		return days;
	}
}
