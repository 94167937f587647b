// The host's part: registers the scenes, opens the menu and reads a player's actions, one a line.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Main registers the scenes, opens the menu and then runs one command per input line.
	/// </summary>
	public static void Main()
	{
		Scenes.Register();
		Host.LoadScene("Menu Scene");
		// One frame runs before the first command is read, so the menu's scripts have started when
		// input begins.
		Host.Frame();
		string line;
		// The loop ends at end of input or on a line that trims to "quit".
		while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// Tokens are either quoted runs, which keep their spaces and lose their quotes, or
			// runs of non-space characters. For example, send "Popup Farm" ClosePopup yields send,
			// Popup Farm and ClosePopup.
			var args = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			// Blank lines and lines whose first token starts with # are skipped without being
			// echoed.
			if (args.Length == 0 || args[0].StartsWith("#")) continue;
			System.Console.WriteLine("> " + line.Trim());
			// An exception from any command is printed as "! " with its message, and the next line
			// is read.
			try { Command(args); }
			catch (Exception e) { System.Console.WriteLine("! " + e.Message); }
		}
	}

	/// <summary>
	/// Find passes true to Host.Find, while Press passes false and reports a missing "active"
	/// object.
	/// </summary>
	static GameObject Find(string path) => Host.Find(path, true) ?? throw new ArgumentException("no object " + path);

	public static void Command(string[] a)
	{
		// Most commands run one frame afterwards so their effects are processed. The run and spawn
		// commands do not.
		switch (a[0])
		{
			case "load": Host.LoadScene(a[1]); Host.Frame(); break;
			case "run": Host.Run(float.Parse(a[1])); break;
			case "press": Press(a[1]); Host.Frame(); break;
			case "tap":
				// Two numbers are taken as screen coordinates. A single argument is an object
				// path, whose position is projected to the screen.
				var p = a.Length > 2 ? new Vector3(float.Parse(a[1]), float.Parse(a[2])) : ScreenPoint(Find(a[1]));
				Host.Tap(p.x, p.y);
				Host.Frame();
				break;
			case "key": Host.Key(Enum.Parse<KeyCode>(a[1])); Host.Frame(); break;
			case "fire": Host.Button("Fire1"); Host.Frame(); break;
			case "gui": Host.PressGui(a[1]); Host.Frame(); break;
			case "drop":
				var item = Find(a[1]).GetComponent<UIDragDropItem>();
				// A disabled item is still dropped; the line only reports that it would not drag.
				if (!item.enabled) System.Console.WriteLine(a[1] + " is disabled: it does not drag");
				// The target "none" drops the item onto nothing.
				item.Drop(a[2] == "none" ? null : Find(a[2]));
				Host.Frame();
				break;
			case "open": Find(a[1]).SetActive(true); Host.Frame(); break;
			case "send":
				var go = Find(a[1]);
				// The first component that has a method named a[2], with as many parameters as the
				// remaining arguments, is chosen. If none matches, First throws and the loop
				// reports it. For example, "send Achievement Claim" needs a parameterless Claim.
				var m = go.GetComponents(typeof(MonoBehaviour)).Select(c => c.GetType().GetMethod(a[2])).First(x => x != null && x.GetParameters().Length == a.Length - 3);
				// The method is invoked on the component of its declaring type, looked up on the
				// same object.
				var result = m.Invoke(go.GetComponent(m.DeclaringType), Args(m, a.Skip(3)));
				// A returned coroutine runs on the console runner, not on the target object.
				if (result is IEnumerator routine) Runner().StartCoroutine(routine);
				else if (m.ReturnType != typeof(void)) System.Console.WriteLine(a[2] + " -> " + result);
				Host.Frame();
				break;
			case "call": Call(a[1], a.Skip(2).ToArray()); Host.Frame(); break;
			case "spawn":
				var copy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(a[1]), new Vector3(float.Parse(a[2]), float.Parse(a[3])), Quaternion.identity);
				System.Console.WriteLine("spawned " + copy.name);
				break;
			case "show":
				if (a[1] == "gui") ShowGui();
				else { var target = Find(a[1]); System.Console.WriteLine("at " + target.transform.position); Show(target, ""); }
				break;
			default: System.Console.WriteLine("! unknown command " + a[0]); break;
		}
	}

	/// <summary>An NGUI press: OnClick reaches the button unless its collider is off.</summary>
	public static void Press(string path)
	{
		var go = Host.Find(path, false) ?? throw new ArgumentException("no active object " + path);
		go.SendMessage("OnClick");
	}

	/// <summary>
	/// The viewport point runs from 0 to 1 and is scaled by the screen size: viewport (0.5, 0.5) on
	/// an 800 by 600 screen gives (400, 300).
	/// </summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		var v = Camera.main.WorldToViewportPoint(go.transform.position);
		return new Vector3(v.x * Screen.width, v.y * Screen.height);
	}

	class ConsoleRunner : MonoBehaviour { }

	/// <summary>
	/// Runner returns the ConsoleRunner on one "Console" object, created on first use and kept
	/// across scene loads, so coroutines started by commands outlive the scene that started them.
	/// </summary>
	static MonoBehaviour Runner()
	{
		var go = Host.Find("Console", true);
		if (go) return go.GetComponent<ConsoleRunner>();
		go = new GameObject("Console");
		UnityEngine.Object.DontDestroyOnLoad(go);
		return go.AddComponent<ConsoleRunner>();
	}

	/// <summary>A static method, or a static field to read or set, of a game class.</summary>
	static void Call(string member, string[] a)
	{
		// The member path is split at its last dot: "DataManager.hero" gives the type
		// "DataManager" and the member "hero". The type is looked up in DataManager's assembly. A
		// path without a dot throws here, and the loop reports it.
		var type = typeof(DataManager).Assembly.GetType(member.Substring(0, member.LastIndexOf('.')));
		var name = member.Substring(member.LastIndexOf('.') + 1);
		var field = type.GetField(name, BindingFlags.Public | BindingFlags.Static);
		if (field != null)
		{
			// With exactly one argument, the field is set before being read. It is printed either
			// way, and a dictionary is shown as key=value pairs.
			if (a.Length == 1) field.SetValue(null, Convert(a[0], field.FieldType));
			var v = field.GetValue(null);
			System.Console.WriteLine(member + " = " + (v is IDictionary d ? string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + d[k])) : v));
			return;
		}
		// Methods are matched by name and parameter count only, so the first overload with that
		// count is used.
		var m = type.GetMethods(BindingFlags.Public | BindingFlags.Static).First(x => x.Name == name && x.GetParameters().Length == a.Length);
		var result = m.Invoke(null, Args(m, a));
		if (result is IEnumerator routine) Runner().StartCoroutine(routine);
		else if (m.ReturnType != typeof(void)) System.Console.WriteLine(member + " -> " + result);
	}

	/// <summary>
	/// Arguments pair with parameters by position. Zip stops at the shorter sequence.
	/// </summary>
	static object[] Args(MethodInfo m, System.Collections.Generic.IEnumerable<string> a) =>
		m.GetParameters().Zip(a, (p, s) => Convert(s, p.ParameterType)).ToArray();

	/// <summary>
	/// Convert checks in a fixed order. "null" gives null for any type, a GameObject is looked up
	/// by path, and a callable prints whatever it is later called with. An enum is parsed by name,
	/// a Vector3 is read from "1,2,3", and anything else goes through ChangeType.
	/// </summary>
	static object Convert(string s, Type t)
	{
		if (s == "null") return null;
		if (t == typeof(GameObject)) return Find(s);
		if (t == typeof(Boo.Lang.ICallable)) return new Boo.Lang.Callable(args => System.Console.WriteLine("[callback " + s + "] " + string.Join(", ", args)));
		if (t.IsEnum) return Enum.Parse(t, s);
		if (t == typeof(Vector3)) { var v = s.Split(',').Select(float.Parse).ToArray(); return new Vector3(v[0], v[1], v[2]); }
		return System.Convert.ChangeType(s, t);
	}

	static void ShowGui()
	{
		System.Console.WriteLine("buttons: " + string.Join(" | ", Host.guiButtons));
		foreach (var l in Host.guiLabels) System.Console.WriteLine("label: " + l);
	}

	/// <summary>An object, its state and each widget or value under it that a player could see.</summary>
	public static void Show(GameObject go, string indent)
	{
		// Components with nothing to show describe as null and are dropped. Children are then
		// printed recursively, each level indented two more spaces.
		var parts = go.GetComponents(typeof(Component)).Select(Describe).Where(d => d != null);
		System.Console.WriteLine(indent + go.name + (go.activeSelf ? "" : " (inactive)") + " " + string.Join(" ", parts));
		foreach (Transform child in go.transform) Show(child.gameObject, indent + "  ");
	}

	/// <summary>
	/// A SpellBTInfo linked to a main one shows the main's spell, and one with no spell shows
	/// nothing. An AudioSource lists the clips it has played, or shows nothing if there are none.
	/// </summary>
	static string Describe(Component c) => c switch
	{
		UILabel l => "label=\"" + l.text + "\"",
		UISprite s => "sprite=" + s.spriteName + (s.enabled ? "" : "(off)") + (s.color.a < 1 ? " alpha=" + s.color.a.ToString("0.00") : ""),
		UIButton b => b.isEnabled ? "[button]" : "[button disabled]",
		Renderer r => r.enabled ? null : "(hidden)",
		HealthScript h => "health=" + h.health,
		SpellBTInfo i => i.mainSpellBTInfo ? "spell=" + i.mainSpellBTInfo.spellInfo.Name : i.spellInfo == null ? null : "spell=" + i.spellInfo.Name + (i.canUse ? "" : "(locked)"),
		FriendInfo f => "id=" + f.id + (f.picture ? " (picture)" : ""),
		Animation a => a.isPlaying ? "(animating)" : null,
		AudioSource s => s.played.Count == 0 ? null : "played=" + string.Join(",", s.played),
		_ => null,
	};
}
