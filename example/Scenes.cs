// The host's part: the scenes and prefabs the scripts live in, built as the editor would set them up.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The spot names become the menu buttons "ButtonBASE" through "ButtonSOCIAL".
	/// </summary>
	public static readonly string[] Spots = { "BASE", "MAP", "CITY", "HERO", "SOCIAL" };

	/// <summary>Registers every prefab and scene with the engine.</summary>
	public static void Register()
	{
		Prefabs();
		Host.RegisterScene("Menu Scene", Menu);
		Host.RegisterScene("Loading Scene", () => Obj("Loading").AddComponent<LoadingController>());
		Host.RegisterScene("Gameplay Scene", Gameplay);
		Host.RegisterScene("Edit BattleField", Editor);
		Host.RegisterScene("Test Scene", TestScreens);
	}

	/// <summary>
	/// The position is local to the parent. With active false the object starts inactive.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The collider is w by h by depth, so a default Solid is a 1 by 1 by 1 box.
	/// </summary>
	static GameObject Solid(string name, GameObject parent, float x, float y, float z = 0, float w = 1, float h = 1, string tag = "Untagged", float depth = 1)
	{
		var go = Obj(name, parent, x, y, z);
		go.tag = tag;
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, depth);
		go.AddComponent<Renderer>();
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text = "") => Add<UILabel>(Obj(name, parent), l => l.text = text);
	static UISprite Sprite(string name, GameObject parent, bool enabled = true) => Add<UISprite>(Obj(name, parent), s => s.enabled = enabled);

	/// <summary>
	/// The setter runs right after AddComponent, before the component is returned, so closures can
	/// fill fields and build child objects in one step.
	/// </summary>
	static T Add<T>(GameObject go, System.Action<T> set = null) where T : Component
	{
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	/// <summary>A button: a press sends fn to target with the button; it has a collider and a "Label" child.</summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string fn, float x = 0, float y = 0)
	{
		var go = Obj(name, parent, x, y);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIImageButton>();
		Add<UIButtonMessage>(go, m => { m.target = target; m.functionName = fn; });
		Label("Label", go);
		return go;
	}

	static Animation Clips(GameObject go, float length, params string[] names)
	{
		// An existing Animation is reused, so clips from several calls are appended to one list.
		var a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		a.clips.AddRange(names.Select(n => new AnimationClip { name = n, length = length }));
		return a;
	}

	static AudioClip Sound(string name) => new AudioClip { name = name };

	/// <summary>
	/// The main camera sits at z -10 and is tagged MainCamera, which Camera.main relies on. The UI
	/// camera and root sit at x 1000, away from the world objects, and the root is placed at height
	/// uiY.
	/// </summary>
	static GameObject Cameras(float uiY = 0)
	{
		var main = Obj("Main Camera", null, 0, 0, -10);
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		var ui = Obj("Camera", null, 1000, 0, -10);
		ui.AddComponent<Camera>();
		return Obj("UI Root", null, 1000, uiY);
	}

	/// <summary>The managers that each scene holds; the first ones kept across loads serve, later copies turn themselves off.</summary>
	static void Managers()
	{
		var m = Obj("Managers");
		m.AddComponent<DataManager>();
		m.AddComponent<CustomManager>();
		m.AddComponent<EventManager>();
		m.AddComponent<PushManager>();
		m.AddComponent<IAPManager>();
	}

	/// <summary>
	/// There are 5 kinds × 3 levels = 15 unit prefabs, for example "Unit/UnitAllies - Archer 2".
	/// Every factory builds a new object each time it is called.
	/// </summary>
	static void Prefabs()
	{
		foreach (var kind in new[] { "Warrior", "Archer", "Heavy", "Ranger", "Knight" })
			for (var level = 1; level <= 3; level++)
				Host.RegisterPrefab("Unit/UnitAllies - " + kind + " " + level, () =>
				{
					var unit = Obj(kind + " Unit");
					unit.AddComponent<UnitScript>();
					unit.AddComponent<NavMeshAgent>();
					Obj("enemyList", unit);
					return unit;
				});
		Host.RegisterPrefab("UI/BoostPF", () =>
		{
			var row = Obj("Boost");
			row.AddComponent<UIDragScrollView>();
			Add<BoostInfoScript>(row, b => { b.nameLabel = Label("Name", row); b.descLabel = Label("Desc", row); b.priceLabel = Label("Price", row); });
			return row;
		});
		foreach (var row in new[] { "Friend", "Inbox" })
			Host.RegisterPrefab("UI/" + row + "Row", () =>
			{
				var go = Obj(row + " Row");
				go.AddComponent<UIDragScrollView>();
				Add<FriendInfo>(go, f =>
				{
					f.nameLabel = Label("Name", go);
					f.scoreLabel = Label("Score", go);
					f.detailLabel = Label("Detail", go);
					// The friend row's button is named ButtonGift and the inbox row's
					// ButtonAccept. Both start with a null target and an empty function name.
					f.sendGiftButton = Button(row == "Friend" ? "ButtonGift" : "ButtonAccept", go, null, "").GetComponent<UIImageButton>();
				});
				return go;
			});
		Host.RegisterPrefab("UI/SpellBT", () =>
		{
			var bt = Obj("SpellBT");
			bt.AddComponent<BoxCollider>();
			bt.AddComponent<UIButton>();
			bt.AddComponent<UIButtonMessage>();
			// The main SpellBTInfo sits on the button. The icon's own SpellBTInfo points back to
			// it through mainSpellBTInfo, which Show's description follows.
			var main = Add<SpellBTInfo>(bt, s => s.lockSprite = Sprite("Lock", bt));
			Sprite("Spell Select", bt, false);
			var home = Obj("Home", bt);
			// The Home collider is turned off, so only the icon's collider takes touches.
			home.AddComponent<BoxCollider>().enabled = false;
			var icon = Obj("Icon", home);
			icon.AddComponent<BoxCollider>();
			Add<UISprite>(icon, s => s.depth = 7);
			Add<SpellBTInfo>(icon, s => s.mainSpellBTInfo = main);
			main.dragItem = Add<DragAndDropSpell>(icon, d => d.mainParent = home);
			return bt;
		});
		foreach (var box in new[] { "Tower", "Trap", "Barricade" })
			Host.RegisterPrefab("Editor/" + box + " Box", () =>
			{
				var go = Solid(box + " Box", null, 0, 0, 0, 2, 2, "BoxFortress");
				// The barricade's box is shown through its model, a child with the renderer.
				if (box == "Barricade") { Object.DestroyImmediate(go.renderer); Obj("Model", go).AddComponent<Renderer>(); }
				return go;
			});
		var effects = new[] { "Special Effect/Die Hero", "Special Effect/Die Ally", "Special Effect/Die Enemy", "Special Effect/Destroy Ally Base",
			"Special Effect/Destroy Enemy Tower", "Special Effect/Destroy Enemy Trap", "Special Effect/Destroy Enemy Base", "Hero Attack", "Radiant Attack",
			"Spells/BurnEffect", "Spells/SlowEffect", "Spells/FreezeEffect", "Spells/ParalyzeEffect", "Special Effect/Normal Hit Effect",
			"Special Effect/Super Hit Effect", "Spells/Fire1", "Spells/Fire2", "Spells/Fire3", "Spells/Ice1", "Spells/Ice2", "Spells/Thunder1",
			"Spells/Thunder2", "Spells/Thunder3", "Spells/Heal1", "Spells/Heal2", "Spells/Fire1Effect", "Spells/Ice1Effect", "Spells/Thunder1Effect" };
		// Each effect becomes an empty object named after the last segment of its path:
		// "Spells/Fire1" gives "Fire1".
		foreach (var path in effects) Host.RegisterPrefab(path, () => Obj(path.Split('/').Last()));
		foreach (var name in new[] { "Arrow", "Arrow Explosion" })
			Host.RegisterPrefab(name, () =>
			{
				var arrow = Obj(name);
				Add<BoxCollider>(arrow, c => { c.isTrigger = true; c.size = new Vector3(0.2f, 0.2f, 0.2f); });
				// exploseOnTarget is true only for "Arrow Explosion". Both arrows move in steps of
				// 0.25.
				Add<ArrowScript>(arrow, a => { a.step = 0.25f; a.exploseOnTarget = name != "Arrow"; });
				var explosion = Obj("Explosion", arrow);
				// The explosion's trigger is 3 units wide against the arrow's 0.2.
				Add<BoxCollider>(explosion, c => { c.isTrigger = true; c.size = new Vector3(3, 3, 3); });
				explosion.AddComponent<Damage_Explosion>();
				return arrow;
			});
	}
}
