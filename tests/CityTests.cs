using UnityEngine;
using Xunit;

public class CityTests : GameTest
{
	[Fact]
	public void RepairingTheFarmWithGemsBuildsItAndSavesTheLevel()
	{
		Load("Menu Scene");
		Press("ButtonCITY");
		Run(1.2f);
		Host.Tap(Program.ScreenPoint(Find("Barrack Farm")).x, Program.ScreenPoint(Find("Barrack Farm")).y);
		Run(1.5f);
		Assert.Equal("-5", Text("Popup Farm/ButtonG/Label"));
		Press("Popup Farm/ButtonG");
		Run(2);
		Assert.True(Find("Barrack Farm/Built").activeSelf);
		Assert.False(Find("Barrack Farm/Ruin").activeSelf);
		Assert.Equal(1, DataManager.hero.LevelFarm);
		Assert.Equal(15, DataManager.hero.Gem);
		Assert.Equal("15", Text("MoneyAndGem/Display/Gem"));
		Assert.Empty(Host.errors);
	}
}
