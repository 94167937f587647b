/*
 * Runs the city screen end to end through the GameTest helpers. Each test opens the menu, moves to
 * the city, taps barracks at their screen points and presses popup buttons, then checks labels,
 * active objects and the saved profile. Run advances game time, so the camera clip and popups have
 * finished before the next tap or check. Every test ends by asserting that nothing was recorded in
 * Host.errors during the run.
 */
using System;
using UnityEngine;
using Xunit;

public class CityTests : GameTest
{
	/// <summary>Opens the menu with a saved profile changed by set, then goes to the city.</summary>
	void City(Action set = null)
	{
		Load("Menu Scene");
		// set runs after the first load, and its changes are saved before the menu loads again, so
		// the city is built from the changed profile and not from the template.
		if (set != null) { set(); DataManager.SaveProfile(); Load("Menu Scene"); }
		Press("ButtonCITY");
		Run(1.2f);
	}

	/// <summary>
	/// Taps where the named object appears on screen, the way a player would, then waits 1.5
	/// seconds so whatever the tap opens can settle.
	/// </summary>
	static void Tap(string path)
	{
		var p = Program.ScreenPoint(Find(path));
		Host.Tap(p.x, p.y);
		Run(1.5f);
	}

	[Fact]
	public void MovingToTheCityShowsTheMoneyAgainWhenTheClipEnds()
	{
		Load("Menu Scene");
		Press("ButtonCITY");
		Run(0.5f);
		Assert.False(Find("MoneyAndGem/Display").activeSelf);
		// 0.5 + 0.6 = 1.1 seconds in all, so the display is hidden at 0.5 and back by 1.1, inside
		// the 1.2 seconds City waits.
		Run(0.6f);
		Assert.True(Find("MoneyAndGem/Display").activeSelf);
		Assert.Equal("500", Text("MoneyAndGem/Display/Money"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TappingARuinOpensItsRepairPopup()
	{
		City();
		Tap("Barrack Archer");
		Assert.True(Find("Popup Archer").activeSelf);
		Assert.Equal("5", Text("Popup Archer/ButtonG/Label"));
		Assert.Equal("100", Text("Popup Archer/ButtonM/Label"));
		Assert.Equal("[ff0000]Destroyed", Text("Popup Archer/Level"));
		Assert.Equal("Repair the barrack to train archers.", Text("Popup Archer/Cheer"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RepairingTheFarmWithGemsBuildsItAndSavesTheLevel()
	{
		City();
		Tap("Barrack Farm");
		Press("Popup Farm/ButtonG");
		Run(2);
		Assert.True(Find("Barrack Farm/Built").activeSelf);
		Assert.False(Find("Barrack Farm/Ruin").activeSelf);
		// The gem repair costs the 5 shown on ButtonG, so 20 - 5 = 15, while the money stays at
		// 500.
		Assert.Equal("15", Text("MoneyAndGem/Display/Gem"));
		Assert.True(Find("Achievement Panel").activeSelf);
		DataManager.LoadProfile();
		Assert.Equal((1, 15, 500), (DataManager.hero.LevelFarm, DataManager.hero.Gem, DataManager.hero.Money));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheReachedMissionShowsOnThePanelAndClaimsItsRewardOnce()
	{
		City();
		Tap("Barrack Farm");
		Press("Popup Farm/ButtonG");
		// The repair reaches the Master Builder mission, so its panel shows at once with a reward
		// of 2 gems.
		Assert.Equal(("Master Builder", "2 Gem"), (Text("Achievement Panel/Title"), Text("Achievement Panel/Rewards")));
		Press("Achievement Panel/ButtonClaim");
		Assert.False(Find("Achievement Panel").activeSelf);
		Assert.Equal("17", Text("MoneyAndGem/Display/Gem"));
		// The panel is shown again and claimed a second time, yet the saved gems stay at 15 + 2 =
		// 17, so the reward is paid only once.
		AchievementController.StartShowSelected();
		Press("Achievement Panel/ButtonClaim");
		DataManager.LoadProfile();
		Assert.Equal(17, DataManager.hero.Gem);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABuiltBarrackShowsItsLevelPriceAndAllies()
	{
		City(() => DataManager.hero.LevelArcher = 1);
		// Level 1 puts one archer clone on Stand 2. After the coin upgrade to level 2, Stand 1
		// holds a unit too.
		Assert.Equal("Archer Unit(Clone)", Find("Barrack Archer/Stand 2").transform.GetChild(0).name);
		Tap("Barrack Archer");
		Assert.Equal("[00ff24]Level 1", Text("Popup Archer/Level"));
		Assert.Equal("10", Text("Popup Archer/ButtonG/Label"));
		Assert.Equal("300", Text("Popup Archer/ButtonM/Label"));
		Press("Popup Archer/ButtonM");
		Assert.Equal("[00ff24]Level 2", Text("Popup Archer/Level"));
		// The level-2 upgrade costs the 300 shown, so 500 - 300 = 200.
		Assert.Equal("200", Text("MoneyAndGem/Display/Money"));
		Assert.Equal(1, Find("Barrack Archer/Stand 1").transform.childCount);
		Assert.Equal(2, DataManager.hero.LevelArcher);
		Assert.Empty(Host.errors);
	}

	/// <summary>The knight needs stage 3: the stage reached is the first 0-star level, or the one before the first closed (-1) level, or the last.</summary>
	[Theory]
	[InlineData(new[] { 3, 0, -1, -1, -1 }, "Stage 3", 0)]
	[InlineData(new[] { 3, 3, -1, -1, -1 }, "Stage 3", 0)]
	[InlineData(new[] { 3, 3, 0, -1, -1 }, "200", 1)]
	[InlineData(new[] { 3, 3, 3, 3, 3 }, "200", 1)]
	public void TheCoinButtonWaitsForTheStage(int[] stars, string label, int level)
	{
		// stars fills the first five levels. For example, {3, 3, 0, -1, -1} reaches stage 3 at the
		// first 0-star level. {3, 3, -1, -1, -1} reaches only stage 2, the level before the first
		// -1, so the button stays locked and shows "Stage 3".
		City(() => { for (var i = 0; i < stars.Length; i++) DataManager.level.levelList[i].Star = stars[i]; });
		Tap("Barrack Knight");
		Assert.Equal(label, Text("Popup Knight/ButtonM/Label"));
		Assert.Equal(level == 1, Get<UIButton>("Popup Knight/ButtonM").isEnabled);
		// Pressing a locked button changes nothing, so level stays 0 and money 500. An open one
		// buys level 1, leaving 500 - 200 = 300.
		Press("Popup Knight/ButtonM");
		Assert.Equal(level, DataManager.hero.LevelKnight);
		Assert.Equal(500 - 200 * level, DataManager.hero.Money);
		// Here the angles stay exactly as given, so a negative pitch from LookRotation stays
		// negative; the engine reads eulerAngles back in the 0 to 360 range.
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCoinButtonWorksAgainOnceTheNextLevelsStageIsReached()
	{
		City();
		// The level-2 entry is overwritten with one whose Unlock is barackknight_2. After the gem
		// repair to level 1, the coin button is open again and reads 600.
		Get<BarrackController>("Barrack Knight").levelToBuildingInfoDic[2] = new LevelCity { Id = "2", Unlock = "barackknight_2" };
		Tap("Barrack Knight");
		Assert.False(Get<UIButton>("Popup Knight/ButtonM").isEnabled);
		Press("Popup Knight/ButtonG");
		Run(2);
		Tap("Barrack Knight");
		Assert.Equal("600", Text("Popup Knight/ButtonM/Label"));
		Assert.True(Get<UIButton>("Popup Knight/ButtonM").isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLastLevelHidesBothButtons()
	{
		// Starting at 2, one gem repair reaches level 3, the maximum. Both buttons then hide, and
		// reopening the popup shows an empty Cheer.
		City(() => DataManager.hero.LevelWarrior = 2);
		Tap("Barrack Warrior");
		Press("Popup Warrior/ButtonG");
		Assert.False(Find("Popup Warrior/ButtonG").activeSelf);
		Assert.False(Find("Popup Warrior/ButtonM").activeSelf);
		Assert.Equal("[00ff24]Level Max", Text("Popup Warrior/Level"));
		Assert.Equal(3, DataManager.hero.LevelWarrior);
		Press("Popup Warrior/ButtonClose");
		Run(1.5f);
		Tap("Barrack Warrior");
		Assert.Equal("[00ff24]Level Max", Text("Popup Warrior/Level"));
		Assert.Equal("", Text("Popup Warrior/Cheer"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TapsAreIgnoredAwayFromTheCityWhileTheCameraMovesOrAPopupIsOpen()
	{
		Load("Menu Scene");
		// This first tap comes before the camera leaves the menu, and the second comes while the
		// camera is still moving; neither opens the popup. Only the third, after the move, opens
		// Farm. The Heavy tap is then ignored, because a popup is open.
		Tap("Barrack Farm");
		Press("ButtonCITY");
		Tap("Barrack Farm");
		Assert.False(Find("Popup Farm").activeSelf);
		Tap("Barrack Farm");
		Tap("Barrack Heavy");
		Assert.True(Find("Popup Farm").activeSelf);
		Assert.False(Find("Popup Heavy").activeSelf);
		Assert.False(Find("Barrack Heavy/Selecter").activeSelf);
		Assert.Empty(Host.errors);
	}
}
