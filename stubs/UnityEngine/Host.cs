// Stand-in for the engine itself: the frame loop, scenes, prefabs, lifecycle calls, coroutines and
// input. The members that only the host uses (registering scenes and prefabs, running frames,
// queueing input, pressing OnGUI buttons, reading labels) are the public ones of this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Host
	{
		// Settings (stubsettings.json beside the program); a host or test may change them.
		public static string persistentDataPath;
		public static bool internetReachable = true;
		public static int screenWidth = 960, screenHeight = 640;
		public static Dictionary<string, string> hosts = new Dictionary<string, string>();

		/// <summary>Exceptions thrown by scripts, logged and kept as the engine's console would.</summary>
		public static readonly List<string> errors = new List<string>();
		/// <summary>What OnGUI showed in the last frame: labels and button texts.</summary>
		public static readonly List<string> guiLabels = new List<string>(), guiButtons = new List<string>();
		public static int frame { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static bool buildingAsset;
		internal static string guiPress;
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Action> posted = new List<Action>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static int deferDepth;
		static string pendingLevel, pendingGui;
		static Vector3? pendingTap;
		static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		static readonly List<string> pendingButtons = new List<string>();

		static Host() { LoadSettings(); }

		public static void LoadSettings()
		{
			var file = Path.Combine(AppContext.BaseDirectory, "stubsettings.json");
			if (!File.Exists(file)) return;
			var root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			persistentDataPath = Path.GetFullPath(root.GetProperty("persistentDataPath").GetString());
			internetReachable = root.GetProperty("internetReachable").GetBoolean();
			screenWidth = root.GetProperty("screenWidth").GetInt32();
			screenHeight = root.GetProperty("screenHeight").GetInt32();
			hosts = root.GetProperty("hosts").EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString());
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>Builds a prefab: objects made inside build are assets, copied by Instantiate, never run.</summary>
		public static GameObject RegisterPrefab(string path, Func<GameObject> build)
		{
			buildingAsset = true;
			try { return prefabs[path] = build(); }
			finally { buildingAsset = false; }
		}

		internal static GameObject Prefab(string path) => prefabs.TryGetValue(path, out var go) ? go : null;

		/// <summary>Destroys what is not kept and builds the scene; Awake runs once all of it is built.</summary>
		public static void LoadScene(string name)
		{
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) DestroyNow(go);
			Application.loadedLevelName = name;
			Defer(scenes[name]);
		}

		/// <summary>Runs build with Awake held back until it ends, as when the engine loads objects.</summary>
		public static void Defer(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth > 0) return;
			var list = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (var b in list) if (!b.awoken && b && b.gameObject.activeInHierarchy) Awake(b);
		}

		public static void Post(Action action) => posted.Add(action);
		public static void Key(KeyCode key) => pendingKeys.Add(key);
		public static void Button(string name) => pendingButtons.Add(name);
		/// <summary>A tap at a screen point: the mouse goes down and up there in the next frame.</summary>
		public static void Tap(float x, float y) => pendingTap = new Vector3(x, y, 0);
		public static void PressGui(string text) => pendingGui = text;

		public static GameObject Find(string path, bool includeInactive)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var go in objects)
			{
				if (go.destroyed || go.name != parts[^1] || (!includeInactive && !go.activeInHierarchy)) continue;
				var t = go.transform;
				var i = parts.Length - 1;
				while (i > 0 && t.parent != null && t.parent.gameObject.name == parts[i - 1]) { t = t.parent; i--; }
				if (i == 0) return go;
			}
			return null;
		}

		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

		public static void RunFrames(int count) { for (var i = 0; i < count; i++) Frame(); }
		public static void Run(float seconds) => RunFrames((int)Math.Ceiling(seconds / Time.deltaTime - 1e-3));

		public static void Frame()
		{
			frame++;
			Time.time += Time.deltaTime;
			Input.BeginFrame(pendingKeys, pendingButtons, pendingTap);
			pendingKeys.Clear(); pendingButtons.Clear();
			var tap = pendingTap;
			pendingTap = null;
			foreach (var a in posted.ToList()) { posted.Remove(a); Guard(a); }
			if (tap.HasValue && Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(tap.Value), out var hit))
				SendQuiet(hit.collider.gameObject, "OnMouseDown");
			var live = Behaviours().ToList();
			foreach (var b in live) if (!b.started && Runs(b)) { b.started = true; Message(b, "Start"); }
			// FixedUpdate runs exactly once per frame here. Unity runs it as many times as whole
			// fixed timesteps fit into the frame's time, which can be zero or several.
			foreach (var b in live) if (Runs(b)) Message(b, "FixedUpdate");
			NavMeshAgent.Step();
			Triggers();
			foreach (var b in live) if (Runs(b)) Message(b, "Update");
			foreach (var i in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
			{
				invokes.Remove(i);
				if (i.owner) Message(i.owner, i.method);
			}
			foreach (var co in coroutines.ToList()) if (!co.done && Ready(co)) Step(co);
			guiPress = pendingGui;
			pendingGui = null;
			guiLabels.Clear(); guiButtons.Clear();
			// OnGUI is called once per frame here. Unity calls it several times per frame, once
			// for each GUI event such as layout and repaint.
			foreach (var b in Behaviours().ToList()) if (Runs(b) && b.started) Message(b, "OnGUI");
			foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-4f).ToList()) { doomed.Remove(d); if (d.obj) DestroyNow(d.obj); }
			if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadScene(l); }
		}

		/// <summary>Destroys every object, even kept ones, and clears time, input, prefabs and scenes.</summary>
		public static void Reset()
		{
			foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); posted.Clear(); doomed.Clear(); pendingAwake.Clear();
			touching.Clear(); prefabs.Clear(); scenes.Clear(); errors.Clear(); pendingKeys.Clear(); pendingButtons.Clear();
			pendingLevel = pendingGui = guiPress = null;
			pendingTap = null;
			frame = 0;
			Time.time = 0;
			Application.loadedLevelName = "";
			PlayerPrefs.Forget();
			LoadSettings();
		}

		static IEnumerable<Behaviour> Behaviours() =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.awoken);
		static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		internal static void LoadLevelLater(string name) => pendingLevel = name;

		internal static void Added(Behaviour b)
		{
			if (b.gameObject.asset) return;
			if (deferDepth > 0) pendingAwake.Add(b);
			else if (b.gameObject.activeInHierarchy) Awake(b);
		}

		internal static void WakeUp(GameObject go)
		{
			if (go.asset || !go.activeInHierarchy) return;
			foreach (var b in go.components.OfType<Behaviour>().ToList()) if (!b.awoken) Added(b);
			foreach (var t in go.transform.children.ToList()) WakeUp(t.gameObject);
		}

		static void Awake(Behaviour b) { b.awoken = true; Message(b, "Awake"); }

		internal static void StopInactiveCoroutines()
		{
			coroutines.RemoveAll(c => !c.owner || !c.owner.gameObject.activeInHierarchy);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		static void Message(Component c, string name, object arg = null)
		{
			var m = FindMethod(c.GetType(), name);
			if (m != null && !c.destroyed) Call(c, m, arg);
		}

		/// <summary>Sends to every component of the object that has the method, with no word when none has.</summary>
		static void SendQuiet(GameObject go, string name, object arg = null)
		{
			foreach (var c in go.components.ToList()) Message(c, name, arg);
		}

		internal static void Call(Component c, MethodInfo m, object value)
		{
			Guard(() =>
			{
				var result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			});
		}

		/// <summary>An exception from a script is logged and the frame goes on, as in the engine.</summary>
		static bool Guard(Action a)
		{
			try { a(); return true; }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				errors.Add(e.ToString());
				Console.WriteLine("[error] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
				return false;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool Ready(Coroutine co)
		{
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); return false; }
			if (co.frame >= frame) return false;
			return co.waitFor switch
			{
				WaitForSeconds _ => Time.time + 1e-4f >= co.resumeAt,
				Coroutine c => c.done,
				WWW w => w.isDone,
				_ => true,
			};
		}

		static void Step(Coroutine co)
		{
			var ok = Guard(() =>
			{
				while (co.stack.Count > 0)
				{
					var top = co.stack.Peek();
					if (!top.MoveNext()) { co.stack.Pop(); continue; }
					if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
					co.waitFor = top.Current;
					co.frame = frame;
					if (top.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
					return;
				}
			});
			// A coroutine that ran out, or whose step threw, is over.
			if (!ok || co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
		}

		internal static void DestroyLater(Object obj, float t) => doomed.Add((obj, Time.time + t));

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.children.ToList()) DestroyNow(t.gameObject);
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
				foreach (var c in go.components) Forget(c);
			}
			else if (obj is Component c)
			{
				c.gameObject.components.Remove(c);
				Forget(c);
			}
			obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
		}

		/// <summary>Copies an object with its children and components; references inside the copy point at the copy.</summary>
		internal static Object Copy(Object original)
		{
			var root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject result = null;
			Defer(() =>
			{
				result = CopyTree(root, map);
				result.name = root.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			});
			return original is GameObject ? result : map[original];
		}

		static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map)
		{
			var to = new GameObject(from.name) { tag = from.tag, layer = from.layer, active = from.active };
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localScale = from.transform.localScale;
			to.transform.localRotation = from.transform.localRotation;
			foreach (var c in from.components.Skip(1))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = to;
				to.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in from.transform.children)
			{
				var ct = CopyTree(child.gameObject, map).transform;
				var local = ct.localPosition;
				var scale = ct.localScale;
				ct.parent = to.transform;
				ct.localPosition = local;
				ct.localScale = scale;
			}
			foreach (var nc in to.components.OfType<Behaviour>()) Added(nc);
			return to;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && t.Assembly != typeof(Host).Assembly) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case Array a:
					var arr = (Array)a.Clone();
					for (var i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(arr.GetValue(i), map), i);
					return arr;
				case IList l when v.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) list.Add(CopyValue(e, map));
					return list;
				default: return v;
			}
		}

		static void Triggers()
		{
			var all = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (var i = 0; i < all.Count; i++)
				for (var j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j]))
						now.Add((all[i], all[j]));
			// Only OnTriggerEnter is sent, and a pair needs no Rigidbody. Unity sends trigger
			// messages only when one of the pair has a Rigidbody, and it also sends OnTriggerStay
			// and OnTriggerExit.
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
			{
				if (a && b) SendQuiet(a.gameObject, "OnTriggerEnter", b);
				if (a && b) SendQuiet(b.gameObject, "OnTriggerEnter", a);
			}
			touching.Clear();
			touching.UnionWith(now);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// deltaTime is fixed at 0.02 seconds here. In Unity it is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	/// <summary>
	/// Only the letter keys exist here, with different numeric values from Unity's KeyCode, which
	/// has many more keys.
	/// </summary>
	public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public static class Input
	{
		static List<KeyCode> keys = new List<KeyCode>();
		static List<string> buttons = new List<string>();
		static bool tapped;
		public static Vector3 mousePosition { get; private set; }

		internal static void BeginFrame(List<KeyCode> k, List<string> b, Vector3? tap)
		{
			keys = k.ToList();
			buttons = b.ToList();
			tapped = tap.HasValue;
			if (tap.HasValue) mousePosition = tap.Value;
		}
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetButtonDown(string name) => buttons.Contains(name);
		public static bool GetMouseButtonUp(int button) => button == 0 && tapped;
	}

	public static class Screen
	{
		public static int width => Host.screenWidth;
		public static int height => Host.screenHeight;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath => Host.persistentDataPath;
		/// <summary>
		/// dataPath returns the same folder as persistentDataPath here. In Unity they are different
		/// folders.
		/// </summary>
		public static string dataPath => Host.persistentDataPath;
		/// <summary>
		/// This is always false here. In Unity it is true when running inside the editor.
		/// </summary>
		public static bool isEditor => false;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// A reachable network is always reported as a local area network here, never as carrier
		/// data.
		/// </summary>
		public static NetworkReachability internetReachability =>
			Host.internetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		/// <summary>Loads the scene at the end of this frame.</summary>
		public static void LoadLevel(string name) => Host.LoadLevelLater(name);
		/// <summary>
		/// This only logs the URL. Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("[open url] " + url);
	}

	/// <summary>Kept in a file under persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File => Path.Combine(Host.persistentDataPath, "playerprefs.json");
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
				return values;
			}
		}
		internal static void Forget() => values = null;
		/// <summary>
		/// Every set writes the whole file at once here. Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Host.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static void SetString(string key, string value) => Set(key, value);
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Prefabs are those the host registered; text assets are the files under Resources beside the program.</summary>
	public static class Resources
	{
		public static Object Load(string path) => Load(path, null);
		public static Object Load(string path, Type type)
		{
			if (type == null || type == typeof(GameObject))
			{
				var go = Host.Prefab(path);
				if (go || type != null) return go;
			}
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}
