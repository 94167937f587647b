/*
 * Drives the battlefield editor scene with taps and button presses, then checks the view position,
 * the building-point label, which fortress objects show and the saved fortress list. The helpers
 * all work on the scene that Load brings up. Tap sends one screen point and runs a frame. Next
 * presses the next button and runs half a second, so the view has finished moving before the
 * following step.
 */
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
	/// <summary>
	/// Box i is the i-th child of Boxes, so the indices follow the child order in the scene.
	/// </summary>
	static GameObject Box(int i) => Find("Boxes").transform.GetChild(i).gameObject;
	static string Points => Text("BuildingPoint");
	static void Tap(Vector3 p) { Host.Tap(p.x, p.y); Host.Frame(); }
	/// <summary>
	/// Taps the screen point that Program maps the object to, so the tap goes through the same hit
	/// testing as a player's would.
	/// </summary>
	static void Tap(GameObject go) => Tap(Program.ScreenPoint(go));
	/// <summary>
	/// The half second lets the view move and the panel animations finish; without it the next
	/// press or assertion would see the view mid-move.
	/// </summary>
	static void Next() { Press("ButtonNext"); Run(0.5f); }

	[Fact]
	public void NextAndPrevMoveTheViewWithThePanelsOutThenInAndStopAtTheEnds()
	{
		Load("Edit BattleField");
		Assert.False(Get<UIButton>("ButtonPrev").isEnabled);
		Press("ButtonNext");
		Assert.True(Get<Animation>("Left Panel").IsPlaying("UI - Option Move Out"));
		Assert.True(Get<Animation>("Top Right Panel").IsPlaying("TopLeftMoveOut"));
		Run(0.5f);
		// Each step moves the view by 6 along x: one press gives 6, five presses give 30, and one
		// Prev from 30 gives 24.
		Assert.Equal(6, Find("View").transform.position.x, 3);
		Assert.True(Get<Animation>("Left Panel").IsPlaying("UI - Option Move In"));
		Assert.True(Get<Animation>("Top Right Panel").IsPlaying("TopLeftMoveIn"));
		for (var i = 0; i < 4; i++) Next();
		Assert.Equal(30, Find("View").transform.position.x, 3);
		Assert.False(Get<UIButton>("ButtonNext").isEnabled);
		Press("ButtonPrev");
		Run(0.5f);
		Assert.Equal(24, Find("View").transform.position.x, 3);
		Assert.True(Get<UIButton>("ButtonNext").isEnabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TappingFreeBoxesPlacesFortressesWhilePointsRemain()
	{
		Load("Edit BattleField");
		Assert.Equal("Building points: 0/3", Points);
		// There are four taps but only three points, so the fourth box stays free: Box 3 keeps its
		// renderer and the list keeps 0 in its fourth slot.
		for (var i = 0; i < 4; i++)
		{
			Tap(Box(i));
			Next();
		}
		Assert.Equal("Building points: 3/3", Points);
		Assert.True(Find("Barricade 1").activeSelf);
		// For Box 2 the renderer that gets hidden is on its first child, not on the box itself as
		// with Boxes 0 and 3.
		Assert.False(Box(2).transform.GetChild(0).renderer.enabled);
		Assert.False(Find("Tower 2").activeSelf);
		Assert.True(Box(3).renderer.enabled);
		Assert.Equal(new[] { 1, 1, 1, 0, 0, 0 }, DataManager.battleField.fortressList);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TappingAPlacedFortressRemovesIt()
	{
		Load("Edit BattleField");
		Tap(Box(0));
		Assert.Equal("Building points: 1/3", Points);
		Tap(Find("Tower 1/Fortress"));
		Assert.False(Find("Tower 1").activeSelf);
		Assert.True(Box(0).renderer.enabled);
		Assert.Equal("Building points: 0/3", Points);
		Assert.Equal(0, DataManager.battleField.fortressList[0]);
		Next();
		Next();
		Tap(Box(2));
		Tap(Find("Barricade 1/Fortress"));
		Assert.False(Find("Barricade 1").activeSelf);
		Assert.True(Box(2).transform.GetChild(0).renderer.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TapsThatHitTheInterfaceFirstAreIgnored()
	{
		Load("Edit BattleField");
		var v = Get<Camera>("Camera").WorldToViewportPoint(Find("ButtonNext").transform.position);
		var p = new Vector3(v.x * Screen.width, v.y * Screen.height);
		// Checks the premise first: the button and Box 1 share one screen point, so only the
		// interface hit can stop the tap below.
		Assert.True(p == Program.ScreenPoint(Box(1)));
		Tap(p);
		Assert.False(Find("Trap 1").activeSelf);
		Assert.Equal("Building points: 0/3", Points);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GoingToTheMenuSavesThroughTheLoadingSceneAndPlacementsStayForTheNextStart()
	{
		Load("Edit BattleField");
		Tap(Box(0));
		Press("ButtonMenu");
		Assert.Equal("Loading Scene", Application.loadedLevelName);
		Host.Frame();
		Assert.Equal("Menu Scene", Application.loadedLevelName);
		Assert.Empty(Host.errors);
		Host.Reset();
		Host.persistentDataPath = data;
		Scenes.Register();
		Load("Edit BattleField");
		Assert.True(Find("Tower 1").activeSelf);
		Assert.False(Box(0).renderer.enabled);
		Assert.Equal("Building points: 1/3", Points);
		Assert.Empty(Host.errors);
	}
}
