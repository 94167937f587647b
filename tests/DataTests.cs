/*
 * Covers saving and loading the profile through DataManager. A first start reads the configs and
 * template without writing files. A save writes four files that load back to the same XML, and a
 * reset deletes them. AppManager's integrity check fails after a hand edit to a saved file and
 * passes again after the next save. The last tests drive mission progress through ProgressManager
 * and the Test Scene's GUI buttons, and check the experience and star totals.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	string Saved(string file) => Path.Combine(data, "Data", file);

	/// <summary>
	/// Presses the GUI button with this text, then runs one frame so the press takes effect before
	/// the labels are checked.
	/// </summary>
	static void Gui(string text) { Host.PressGui(text); Host.Frame(); }

	[Fact]
	public void FirstStartLoadsTheConfigsAndTheTemplateProfile()
	{
		Load("Menu Scene");
		Assert.Equal("500", Text("MoneyAndGem/Display/Money"));
		Assert.Equal("20", Text("MoneyAndGem/Display/Gem"));
		Assert.Equal(5, DataManager.level.levelList.Count);
		Assert.Equal("Orc Hunter", DataManager.mission.objects[0].Title);
		Assert.Equal("false", DataManager.iap.items[2].Consumable);
		// A first start writes nothing, so the Data folder is still absent.
		Assert.False(Directory.Exists(Path.Combine(data, "Data")));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SavedProfileIsReadBackWithEveryValue()
	{
		Load("Menu Scene");
		var i = 0;
		// Each int field of HeroProfile gets its own value 1, 2, 3 and so on, so a field dropped
		// or mixed up on save or load would change the XML.
		foreach (var f in typeof(HeroProfile).GetFields()) if (f.FieldType == typeof(int)) f.SetValue(DataManager.hero, ++i);
		DataManager.hero.Body = "Cloth2";
		DataManager.level.levelList[2].Star = 2;
		DataManager.player.achievements.Add(new AchievementObject("killorc", 12, 1));
		DataManager.battleField.fortressList[1] = 1;
		DataManager.battleField.maxBuildingPoint = 5;
		var xml = DataManager.player.GetXML() + DataManager.hero.GetXML() + DataManager.level.GetXML() + DataManager.battleField.GetXML();
		DataManager.SaveProfile();
		Assert.Equal(4, Directory.GetFiles(Path.Combine(data, "Data")).Length);

		// Fresh profiles make sure the compared values come from the files and not from what is
		// already in memory.
		DataManager.player = new PlayerProfile();
		DataManager.hero = new HeroProfile();
		DataManager.level = new LevelProfile();
		DataManager.battleField = new BattleFieldProfile();
		DataManager.LoadProfile();
		Assert.Equal(xml, DataManager.player.GetXML() + DataManager.hero.GetXML() + DataManager.level.GetXML() + DataManager.battleField.GetXML());
		Assert.Equal("Cloth2", DataManager.hero.Body);
		Assert.Equal(12, DataManager.player.achievements[0].Amount);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ResetProfileDeletesTheSavedFilesSoTheTemplateComesBack()
	{
		Load("Menu Scene");
		DataManager.hero.Gem = 77;
		DataManager.SaveProfile();
		DataManager.ResetProfile();
		Assert.Empty(Directory.GetFiles(Path.Combine(data, "Data")));
		// With no saved files, the integrity check still passes.
		Assert.True(AppManager.IsIntegrityValid());
		DataManager.LoadProfile();
		Assert.Equal(20, DataManager.hero.Gem);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void IntegrityFailsAfterAHandEditAndHoldsAfterSaving()
	{
		Load("Menu Scene");
		DataManager.SaveProfile();
		Assert.True(AppManager.IsIntegrityValid());
		// Changing Gem from 20 to 999 outside the game fails the check. Loading and saving through
		// DataManager makes it pass again.
		File.WriteAllText(Saved("heroprofile.xml"), File.ReadAllText(Saved("heroprofile.xml")).Replace("Gem=\"20\"", "Gem=\"999\""));
		Assert.False(AppManager.IsIntegrityValid());
		DataManager.LoadProfile();
		DataManager.SaveProfile();
		Assert.True(AppManager.IsIntegrityValid());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TestProgressReportsShowsAndClaimsTheOrcMission()
	{
		Load("Test Scene");
		Gui("killorc 10");
		Assert.Contains("True", Host.guiLabels);
		Assert.DoesNotContain("Claim Harvest", Host.guiButtons);
		Gui("Debug Info");
		// 10 kills against a target of 10 at level 0 make the mission claimable for 100 money.
		Assert.Contains(Host.guiLabels, l => l.Contains("level = 0\ndone = 10\ntarget = 10\ncanClaim = True") && l.Contains("reward = Money 100"));
		// The Claim Harvest button only appears one frame after the debug info is shown.
		Host.Frame();
		Assert.Contains("Claim Harvest", Host.guiButtons);
		Gui("Claim Harvest");
		Assert.Contains("claimed", Host.guiLabels);
		Host.Frame();
		Assert.DoesNotContain("Claim Harvest", Host.guiButtons);
		Assert.Contains("Claimed=\"1\"", File.ReadAllText(Saved("playerprofile.xml")));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MissionLevelsCountFromThePreviousTargetUntilAllAreClaimed()
	{
		Load("Test Scene");
		Assert.False(ProgressManager.ReportMission("killorc", 5));
		// Kills total 5 + 55 = 60. Level 1 then shows 40 of 40, and level 2 shows 10 of 50, so
		// level 2 starts counting at 50. Adding 40 more brings it to 50 of 50, and claiming that
		// level completes the mission.
		Assert.True(ProgressManager.ReportMission("killorc", 55));
		ProgressManager.ClaimMission("killorc");
		var info = ProgressManager.GetMission("killorc");
		Assert.Equal((1, 40, 40, true), (info.level, info.done, info.target, info.canClaim));
		ProgressManager.ClaimMission("killorc");
		info = ProgressManager.GetMission("killorc");
		Assert.Equal((2, 10, 50, false, false), (info.level, info.done, info.target, info.canClaim, info.completed));
		Assert.True(ProgressManager.ReportMission("killorc", 40));
		Assert.True(ProgressManager.GetMission("killorc").canClaim);
		ProgressManager.ClaimMission("killorc");
		info = ProgressManager.GetMission("killorc");
		Assert.Equal((false, true), (info.canClaim, info.completed));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ExpAddsEachReachedLevelAndStarsSkipUnopenedLevels()
	{
		Load("Menu Scene");
		DataManager.hero.Level = 3;
		DataManager.hero.Exp = 40;
		// Level 3 adds the amounts for levels reached, 0 + 150 + 220, plus the current 40, giving
		// 410.
		Assert.Equal(0 + 150 + 220 + 40, ExpCalculator.GetExp());
		// 3 is the star total of the template profile, with unopened levels not counted.
		Assert.Equal(3, ExpCalculator.GetAllStarFromLevelProfile(DataManager.level));
		Assert.Empty(Host.errors);
	}
}
