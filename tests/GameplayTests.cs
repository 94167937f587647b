/*
 * Exercises the gameplay scene: cut-scene dialogs, tutorials and boost panels, arrow damage by
 * target tag, resource loading, sound playback, marker tracking and debug keys. Each test loads a
 * scene through Level or Load. Do hands a command array to Program.Command to send messages, spawn
 * objects or press keys, and Run advances time. Fire presses Fire1 and runs a frame, which
 * finishes a typing line or turns the page. Every test ends by checking that the host logged no
 * errors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	static void Do(params string[] a) => Program.Command(a);
	static void Fire() { Host.Button("Fire1"); Host.Frame(); }
	static string Left => Get<UISprite>("Story/Left").spriteName;

	void Level(int n)
	{
		// Set before Load so the scene is loaded with level n rather than the 1 that the base
		// constructor sets.
		LevelSetup.levelIndexToSet = n;
		Load("Gameplay Scene");
	}

	[Fact]
	public void MiniTutorialShowsPausedAndClosingItGoesOnToTheDialog()
	{
		Level(3);
		Do("send", "CutScene", "CutSceneActive");
		// By 1.6 seconds the mini tutorial is up and the game is paused; after it is closed, three
		// more seconds let the dialog text appear.
		Run(1.6f);
		Assert.True(Find("MiniTutor").activeSelf);
		Assert.Equal("Tutorial03", Get<UISprite>("MiniTutor/Picture").spriteName);
		Assert.StartsWith("Drag a spell", Text("MiniTutor/Description"));
		Assert.True(GameControl.isPaused);
		Press("ButtonCloseTutor");
		Assert.False(Find("MiniTutor").activeSelf);
		Run(3);
		Assert.Equal("Use your spells well.", Text("Story Text"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OpenLevelOffersTheBoostsAndClosingThemStartsTheDialog()
	{
		Level(1);
		Do("send", "CutScene", "CutSceneActive");
		Assert.True(Get<Animation>("Boost Panel").IsPlaying("UI - Move Down To Center"));
		Assert.True(GameControl.isPaused);
		Assert.Equal(0.568f, Get<UISprite>("BlackAlpha").color.a);
		Press("ButtonCloseBoost");
		Assert.True(Get<Animation>("Boost Panel").IsPlaying("UI - Move Up To Hide"));
		Assert.Equal(0, Get<UISprite>("BlackAlpha").color.a);
		Run(3.5f);
		Assert.Equal("The orcs are coming. Hold the gate!", Text("Story Text"));
		Assert.Equal("Hero01", Left);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DialogTypesWithTheOutfitFireSkipsThenTurnsThePageAndPlayWaitsForTheMoveOut()
	{
		Level(4);
		DataManager.hero.Body = "Cloth2";
		Do("send", "CutScene", "CutSceneActive");
		Run(1.8f);
		// At 1.8 seconds the line is still typing, so only 1 to 5 characters show. The first Fire
		// completes the line and the second turns the page.
		Assert.InRange(Text("Story Text").Length, 1, 5);
		Assert.Equal("Hero03", Left);
		Fire();
		Run(0.04f);
		Assert.Equal("No one has ever crossed this bridge.", Text("Story Text"));
		Fire();
		// Play stays paused 0.3 seconds after the last page and is running again by 0.8 seconds,
		// once the story panel has moved out.
		Run(0.3f);
		Assert.True(GameControl.isPaused);
		Run(0.5f);
		Assert.False(GameControl.isPaused);
		Assert.False(Find("Story").activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DefeatPagesPlayAndTheFlagHoldsUntilTheyEnd()
	{
		Level(1);
		var cs = Get<CutSceneController>("CutScene");
		Do("send", "CutScene", "LoseCutSceneActive");
		Run(2);
		Assert.Equal("Run home, little hero!", Text("Story Text"));
		Assert.Equal("Orc01", Left);
		Fire();
		Run(1.5f);
		Assert.Equal("We will return, stronger.", Text("Story Text"));
		Fire();
		Run(0.5f);
		// The lose flag holds while the story panel leaves and clears within another half second.
		Assert.True(cs.IsOnLoseCutScene());
		Run(0.5f);
		Assert.False(cs.IsOnLoseCutScene());
		Assert.False(Find("Story").activeSelf);
		Assert.Empty(Host.errors);
	}

	void AssertHealth(params string[] hurt)
	{
		// Every child of Field starts at 100 health; the named ones must have lost exactly the
		// arrow's 10 damage, leaving 90.
		foreach (Transform t in Find("Field").transform)
			Assert.Equal(hurt.Contains(t.name) ? 90 : 100, t.GetComponent<HealthScript>().health);
	}

	[Theory]
	[InlineData("Enemy", "Enemy")]
	[InlineData("Spear Tower", "Enemy")]
	[InlineData("Enemy Fortress", "FortressEnemy")]
	[InlineData("Enemy Castle", "CastleEnemy")]
	[InlineData("Key Trap", "KeyTrapEnemy")]
	[InlineData("Hero", "Player")]
	[InlineData("Ally", "UnitPlayer")]
	[InlineData("Castle", "CastlePlayer")]
	public void ArrowTakesItsDamageOffTheTargetOfEachTag(string target, string tag)
	{
		Load("Gameplay Scene");
		Do("spawn", "Arrow", "0", "0");
		// The addTarget arguments carry the target name, damage 10 and the tag. The arrow must hit
		// within the second run below and remove itself.
		Do("send", "Arrow(Clone)", "addTarget", target, "10", tag, "1");
		Run(1);
		Assert.Null(Find("Arrow(Clone)"));
		AssertHealth(target);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData("Enemy", "Enemy", "Enemy 2")]
	[InlineData("Hero", "Player", "Ally")]
	public void ExplosiveArrowAlsoHurtsTheOthersOfThatSideOnce(string target, string tag, string near)
	{
		Load("Gameplay Scene");
		Do("spawn", "Arrow Explosion", "0", "0");
		Do("send", "Arrow Explosion(Clone)", "addTarget", target, "10", tag, "1");
		Run(1);
		// The target and its neighbour on the same side each lose 10 once, and the explosion
		// object is gone afterwards.
		AssertHealth(target, near);
		Assert.Null(Find("Explosion"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ArrowsAndExplosionsLeaveHarmlessWhenPlayStops()
	{
		Load("Gameplay Scene");
		Do("spawn", "Arrow Explosion", "-4.5", "1");
		Do("send", "Arrow Explosion(Clone)", "addTarget", "Hero", "10", "Player", "1");
		// Setting state to 0 stops play before the explosion fires, so it must remove both objects
		// without hurting anyone.
		GameControl.state = 0;
		Do("send", "Arrow Explosion(Clone)/Explosion", "ActivateExplosion");
		Assert.Null(Find("Arrow Explosion(Clone)"));
		Assert.Null(Find("Explosion"));
		AssertHealth();
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EffectsLoadAtOnceAndSpellsOnceTheDataIsLoaded()
	{
		// Loads without running a frame: the effect prefabs are already set, but spell lookups
		// return the slow effect until the first frame loads the data.
		Host.LoadScene("Gameplay Scene");
		var r = ResourcesLoader.instance;
		Assert.Equal("Die Hero", r.playerDieEffect.name);
		Assert.Equal("Arrow Explosion", r.arrowExplosionPrefab.name);
		Assert.Same(r.slowEffect, r.GetSpellEffect("Fire1Effect"));
		Host.Frame();
		Assert.Equal("Fire1Effect", r.GetSpellEffect("Fire1Effect").name);
		Assert.Equal("Heal2", r.GetSpellEffect("Heal2").name);
		// Heal2Effect resolves to SlowEffect, the same result every lookup gave before the data
		// loaded.
		Assert.Equal("SlowEffect", r.GetSpellEffect("Heal2Effect").name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SoundsPlayTheClipOfEachType()
	{
		Load("Gameplay Scene");
		foreach (var t in Enum.GetValues<SoundType>())
		{
			SoundController.PlaySound(t);
			SoundController.PlaySoundEffect(t, Vector3.zero);
		}
		// Plain sounds play on the Sound source. Positional ones each play on a child object, so
		// their clips are gathered from every child.
		Assert.Equal(new[] { "button", "revive", "star", "result end" }, Get<AudioSource>("Sound").played);
		var fx = Find("Sound").transform.Cast<Transform>().SelectMany(c => c.GetComponent<AudioSource>().played).ToList();
		// The unit attack clip is one of two, so it is matched by pattern and then normalised
		// before the whole list is compared.
		Assert.Matches("unit attack [12]", fx[3]);
		fx[3] = "unit attack";
		Assert.Equal(new[] { "player attack", "player cast", "cast fever", "unit attack", "ally death", "enemy death",
			"enemy spawn", "ally victory", "structure destroy", "button" }, fx);
		// GamePlay is requested twice but recorded once.
		foreach (var t in new[] { SoundBGMType.GamePlay, SoundBGMType.GamePlay, SoundBGMType.Victory, SoundBGMType.Lose })
			SoundBGMController.PlaySound(t);
		Assert.Equal(new[] { "gameplay", "victory", "lose" }, Get<AudioSource>("BGM").played);
		// After five seconds every child source made for a positional sound has removed itself.
		Run(5);
		Assert.Equal(0, Find("Sound").transform.childCount);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MarkerFollowsItsTargetInViewportCoordinates()
	{
		Load("Gameplay Scene");
		// The marker sits in viewport coordinates with z 10; moving the enemy to (-3, 2) moves it
		// to (0.3, 0.8) on the next frame.
		Assert.Equal("(0.9, 0.6, 10.0)", Find("Marker").transform.position.ToString());
		Find("Field/Enemy").transform.position = new Vector3(-3, 2, 0);
		Host.Frame();
		Assert.Equal("(0.3, 0.8, 10.0)", Find("Marker").transform.position.ToString());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DebugKeysMoveTheObject()
	{
		Load("Gameplay Scene");
		// D and A set the mover's local x to 250 and -250, and S puts it back at 0.
		foreach (var (key, x) in new[] { (KeyCode.D, 250), (KeyCode.A, -250), (KeyCode.S, 0) })
		{
			Do("key", key.ToString());
			Assert.Equal(new Vector3(x, 0, 0), Find("Debug Mover").transform.localPosition);
		}
		Assert.Empty(Host.errors);
	}
}
