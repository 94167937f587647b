/*
 * Tracks mission progress stored as achievement records. Each mission has ordered levels with
 * cumulative targets, and the player's achievement with the same id holds a running Amount and a
 * count of Claimed levels. ReportMission adds to Amount and saves, ClaimMission advances Claimed
 * and saves, and GetMission turns both into a per-level view. Achievement records are created on
 * first lookup, so an unreported id reads as zero progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ProgressManager : MonoBehaviour
{
	/// <summary>
	/// Returns true only on the report that crosses the current level's target. With target 10 and
	/// Amount 8, reporting 5 gives 13 and true; a later report starting from 13 gives false.
	/// </summary>
	static public bool ReportMission(String id, int amount) {
		MissionObject mission = GetMissionObject(id);
		AchievementObject achievement = GetAchievementObject(id);
		int target = mission.levels[GetMissionCurrentLevel(id)].Target;
		int done = achievement.Amount;
		achievement.Amount += amount;
		DataManager.SaveProfile();
		return ((done < target) && achievement.Amount >= target);
	}
	
	static public void ClaimMission(object id) {
		AchievementObject achievement = GetAchievementObject(System.Convert.ToString(id));
		achievement.Claimed += 1;
		DataManager.SaveProfile();
	}
	
	static public MissionInfo GetMission(object id) {
		AchievementObject achievement = GetAchievementObject(System.Convert.ToString(id));
		MissionObject mission = GetMissionObject(System.Convert.ToString(id));
		MissionInfo info = new MissionInfo();
		info.id = mission.ID;
		info.title = mission.Title;
		info.condition = mission.Condition;
		int currentLevelNumber = GetMissionCurrentLevel(System.Convert.ToString(id));
		// Levels that are reached but not yet claimed are shown one at a time as full and
		// claimable, starting from the lowest unclaimed level.
		if (currentLevelNumber > achievement.Claimed) {
			info.level = achievement.Claimed;
			info.target = mission.levels[achievement.Claimed].Target;
			// Targets are cumulative, so a level's own span is its target minus the previous one:
			// targets 10 and 25 give 15 for level 1.
			if (achievement.Claimed > 0) info.target -= mission.levels[achievement.Claimed-1].Target;
			info.done = info.target;
			info.rewards = mission.levels[achievement.Claimed].rewards;
			info.canClaim = true;
		}
		else {
			info.level = currentLevelNumber;
			int prevTarget = 0;
			if (currentLevelNumber > 0) prevTarget = mission.levels[currentLevelNumber-1].Target;
			info.target = mission.levels[currentLevelNumber].Target - prevTarget;
			// With targets 10 and 25 and an Amount of 18 at level 1, this shows 8 of 15.
			info.done = achievement.Amount - prevTarget;
			info.rewards = mission.levels[currentLevelNumber].rewards;
			if (info.done >= info.target && currentLevelNumber == achievement.Claimed) info.canClaim = true;
			// Once the last level is claimed, Claimed passes the level number, and that marks the
			// mission completed.
			if (achievement.Claimed > currentLevelNumber) info.completed = true;
		}
		return info;
	}
	
	/// <summary>
	/// Advances while Amount meets a level's target and stops at the last level. With targets 10,
	/// 25, 50 and Amount 30 this gives 2.
	/// </summary>
	static int GetMissionCurrentLevel(String id) {
		int amount = GetAchievementObject(id).Amount;
		MissionObject mission = GetMissionObject(id);
		int levelNumber = 0;
		while (true) {
			if (amount >= (mission.levels[levelNumber].Target) && levelNumber < (mission.levels.Count) - 1) {
				levelNumber = levelNumber + 1;	
			}
			else {
				break;
			}
		}
		return levelNumber;
	}
	
	static MissionObject GetMissionObject(String id) {
		foreach (MissionObject mission in DataManager.mission.objects) {
			if (mission.ID == id) {
				return mission;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A missing record is created with zero values and added to the player's list, but it is saved
	/// only when a later call saves the profile.
	/// </summary>
	static AchievementObject GetAchievementObject(String id) {
		foreach (AchievementObject achievement in DataManager.player.achievements) {
			if (achievement.ID == id) {
				return achievement;
			}
		}
		AchievementObject a = new AchievementObject(id, 0, 0);
		DataManager.player.achievements.Add(a);
		return a;
	}
}
