// The host's part: the gameplay scene, the battlefield editor and the test screens.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Gameplay builds the battle scene: the managers, cameras with the UI root at y 100, sound and
	/// music objects, cutscene and mini-tutorial widgets, a boost shop, the screen dimmer and a
	/// fixed field of tagged colliders.
	/// </summary>
	static void Gameplay()
	{
		Managers();
		var ui = Cameras(100);
		Obj("GameControl").AddComponent<GameControl>();
		Obj("ResourcesLoader").AddComponent<ResourcesLoader>();
		var sound = Obj("Sound");
		sound.AddComponent<AudioSource>();
		Add<SoundController>(sound, s =>
		{
			(s.buttonSound, s.reviveSound, s.resultStarSound, s.resultEndSound) = (Sound("button"), Sound("revive"), Sound("star"), Sound("result end"));
			(s.playerAttackSound, s.playerCastSound, s.castFeverSound) = (Sound("player attack"), Sound("player cast"), Sound("cast fever"));
			// Unit attacks have two clips, held as an array rather than a single sound.
			s.unitAttackSound = new[] { Sound("unit attack 1"), Sound("unit attack 2") };
			(s.allyDeathSound, s.enemyDeathSound, s.enemySpawnSound) = (Sound("ally death"), Sound("enemy death"), Sound("enemy spawn"));
			(s.allyVictorySound, s.structureDestroySound) = (Sound("ally victory"), Sound("structure destroy"));
		});
		var bgm = Obj("BGM");
		// Only the music source loops. The effects source plays each clip once.
		bgm.AddComponent<AudioSource>().loop = true;
		Add<SoundBGMController>(bgm, s => (s.gamePlaySound, s.victorySound, s.loseSound) = (Sound("gameplay"), Sound("victory"), Sound("lose")));
		var cut = Obj("CutScene", ui);
		var cs = cut.AddComponent<CutSceneController>();
		cs.cutScenePanel = Obj("CutScene Panel", cut);
		cs.cutScenePanel.AddComponent<Animation>();
		// The move clips are held by the controller only. None of them is added to the panel's
		// Animation clip list.
		cs.moveInAnimation = new AnimationClip { name = "Story Move In", length = 0.5f };
		cs.moveOutAnimation = new AnimationClip { name = "Story Move Out", length = 0.5f };
		var story = Obj("Story", cs.cutScenePanel);
		cs.cutSceneLabel = Label("Story Text", story);
		cs.leftSprite = Sprite("Left", story);
		cs.rightSprite = Sprite("Right", story);
		cs.miniTutorPanel = Obj("MiniTutor", ui, active: false);
		cs.spriteShow = Sprite("Picture", cs.miniTutorPanel);
		cs.descLB = Label("Description", cs.miniTutorPanel);
		Button("ButtonCloseTutor", cs.miniTutorPanel, cut, "CloseMiniTutorial");
		// Unlike the menu's shop, closing this one sends CloseBoostShopAndGoNextStep to the
		// cutscene object.
		BoostShop(ui, cut, "CloseBoostShopAndGoNextStep");
		var black = Obj("BlackAlpha", ui);
		Add<BlackAlphaController>(black, b => b.blackAlpha = Add<UISprite>(black, s => s.color = new Color(0, 0, 0, 0)));
		var field = Obj("Field");
		// Enemies sit on the right between x 3 and 9, and the hero, ally and player castle on the
		// left between x -6 and -9. Both castles are 1 wide and 2 tall, and the tag on each
		// collider marks its side and role.
		Solid("Enemy", field, 6, 0, 0, 1, 1, "Enemy").AddComponent<EnemyScript>();
		Solid("Enemy 2", field, 6, 1, 0, 1, 1, "Enemy").AddComponent<EnemyScript>();
		Solid("Spear Tower", field, 6, -3, 0, 1, 1, "Enemy").AddComponent<EnemyScript>().isTower = true;
		Solid("Enemy Fortress", field, 3, 3, 0, 1, 1, "FortressEnemy").AddComponent<EnemyScript>();
		Solid("Enemy Castle", field, 9, 0, 0, 1, 2, "CastleEnemy").AddComponent<EnemyTowerScript>();
		Solid("Key Trap", field, 3, -3, 0, 1, 1, "KeyTrapEnemy").AddComponent<KeyTrapScript>();
		Solid("Hero", field, -6, 0, 0, 1, 1, "Player").AddComponent<PlayerScript>();
		Solid("Ally", field, -6, 1, 0, 1, 1, "UnitPlayer").AddComponent<UnitScript>();
		Solid("Castle", field, -9, 0, 0, 1, 2, "CastlePlayer").AddComponent<PlayerTowerScript>();
		// The marker finds its target by the path "Field/Enemy", so it has to be created after the
		// field.
		Add<Display>(Obj("Marker", ui), d => d.target = GameObject.Find("Field/Enemy"));
		Obj("Debug Mover", ui).AddComponent<Test>();
	}

	/// <summary>
	/// Editor builds the battlefield editor. A view object carries the main camera and an agent
	/// that moves it, six fortresses stand in a row, and four animated side panels hold the
	/// editor's buttons.
	/// </summary>
	static void Editor()
	{
		Managers();
		var ui = Cameras();
		// The view moves over the field, carrying the main camera; a fortress is hit through its "Fortress" child.
		var view = Obj("View", null, 0, 0, -1);
		Camera.main.transform.parent = view.transform;
		// EditFieldController receives this same agent below through GetComponent on the view.
		view.AddComponent<NavMeshAgent>().speed = 20;
		var field = Obj("BattleField");
		var kinds = new[] { "Tower", "Trap", "Barricade" };
		// Six fortresses cycle through the three kinds, with i / 3 + 1 as their number: i 0 is
		// "Tower 1" at x 0, i 4 is "Trap 2" at x 24. Each has a 2 by 2 by 2 "Fortress" child. The
		// list order is the order BattleFieldController matches against the profile's entries.
		Add<BattleFieldController>(field, b => b.fortressList = Enumerable.Range(0, 6).Select(i =>
		{
			var fortress = Obj(kinds[i % 3] + " " + (i / 3 + 1), field, i * 6, 0, -1);
			Solid("Fortress", fortress, 0, 0, 0, 2, 2, "Untagged", 2);
			return fortress;
		}).ToList());
		// Panel places a named panel under the UI root at (x, y) and adds the given clips to it,
		// 0.5 each.
		GameObject Panel(string name, float x, float y, params string[] clips)
		{
			var p = Obj(name, ui, x, y);
			Clips(p, 0.5f, clips);
			return p;
		}
		var edit = Obj("EditField");
		Add<EditFieldController>(edit, e =>
		{
			e.editBFLeftPanel = Panel("Left Panel", -6, 0, "UI - Option Move In", "UI - Option Move Out");
			e.editBFRightPanel = Panel("Right Panel", 6, 0, "UI - AchievementButton MoveIn", "UI - AchievementButton MoveOut");
			e.editBFBottomLeftPanel = Panel("Bottom Left Panel", -4, -4, "BottomLeftMoveIn", "BottomLeftMoveOut");
			e.editBFTopRightPanel = Panel("Top Right Panel", 4, 4, "TopLeftMoveIn", "TopLeftMoveOut");
			e.prevBT = Button("ButtonPrev", e.editBFLeftPanel, edit, "PrevBox").GetComponent<UIImageButton>();
			e.nextBT = Button("ButtonNext", e.editBFRightPanel, edit, "NextBox").GetComponent<UIImageButton>();
			Button("ButtonMenu", e.editBFTopRightPanel, edit, "GoToMainMenu");
			e.buildingPointLB = Label("BuildingPoint", e.editBFBottomLeftPanel);
			e.navMeshAgent = view.GetComponent<NavMeshAgent>();
			e.boxFortressGroupObj = Obj("Boxes");
			// The three box prefabs are registered in Prefabs under these same paths.
			e.towerBox = Resources.Load("Editor/Tower Box") as GameObject;
			e.trapBox = Resources.Load("Editor/Trap Box") as GameObject;
			e.barricadeBox = Resources.Load("Editor/Barricade Box") as GameObject;
		});
	}

	/// <summary>
	/// TestScreens holds only the managers and two test objects, with no cameras or UI root.
	/// </summary>
	static void TestScreens()
	{
		Managers();
		Obj("Test Progress").AddComponent<TestProgress>();
		Obj("Test Share").AddComponent<TestShare>();
	}
}
