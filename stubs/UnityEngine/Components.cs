// Stand-in for the engine's built-in components and services: cameras, colliders and raycasts,
// renderers, animations, audio, navigation, textures, immediate-mode GUI, web requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along +z; rays and viewport points come from its position and size.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int cullingMask = -1;
		public static Camera main => Host.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
		float HalfWidth => orthographicSize * Screen.width / Screen.height;
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position + new Vector3(
			(p.x / Screen.width - 0.5f) * 2 * HalfWidth, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, 0), Vector3.forward);
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var d = p - transform.position;
			return new Vector3(d.x / (2 * HalfWidth) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}
	}

	/// <summary>Every collider is a box: center and size in local units, scaled with the object.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal Vector3 Min => transform.position + Vector3.Scale(center, transform.lossyScale) - Half;
		internal Vector3 Max => transform.position + Vector3.Scale(center, transform.lossyScale) + Half;
		Vector3 Half { get { var s = Vector3.Scale(size, transform.lossyScale); return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2; } }
		internal bool Overlaps(Collider o) =>
			Min.x <= o.Max.x && o.Min.x <= Max.x && Min.y <= o.Max.y && o.Min.y <= Max.y && Min.z <= o.Max.z && o.Min.z <= Max.z;
	}

	public class BoxCollider : Collider { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
		/// <summary>The nearest enabled collider of an active object that the ray enters within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = default;
			var best = distance;
			foreach (var c in Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents(typeof(Collider))).Cast<Collider>())
			{
				if (!c.enabled || !Enter(ray, c.Min, c.Max, out var t) || t > best) continue;
				best = t;
				hit = new RaycastHit { collider = c };
			}
			return hit.collider != null;
		}

		static bool Enter(Ray r, Vector3 min, Vector3 max, out float t)
		{
			float near = 0, far = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (var i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9) { if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; } continue; }
				var a = (lo[i] - o[i]) / d[i];
				var b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			t = near;
			return near <= far;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>Plays the clips it holds; a clip counts as playing until its length has passed.</summary>
	public class Animation : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		string playing;
		float until;
		public bool isPlaying => playing != null && Time.time < until;
		public bool IsPlaying(string name) => isPlaying && playing == name;
		public void AddClip(AnimationClip clip, string newName)
		{
			clips.RemoveAll(c => c.name == newName);
			clips.Add(new AnimationClip { name = newName, length = clip.length });
		}
		public bool Play(string name)
		{
			var clip = clips.FirstOrDefault(c => c.name == name);
			if (clip == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			playing = name;
			until = Time.time + clip.length;
			return true;
		}
	}

	public class AudioClip : Object { }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	/// <summary>Logs and records each clip it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, maxDistance = 500;
		public AudioRolloffMode rolloffMode;
		public List<string> played = new List<string>();
		public void Play() => Record(clip);
		public void PlayOneShot(AudioClip c) => Record(c);
		void Record(AudioClip c)
		{
			var n = c ? c.name : "(no clip)";
			played.Add(n);
			Debug.Log("[sound] " + gameObject.name + " plays " + n);
		}
	}

	/// <summary>Moves its object straight toward the destination at its speed; hasPath until it arrives.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 target;
		public bool hasPath { get; private set; }
		public bool pathPending { get; private set; }
		public Vector3 destination
		{
			get => target;
			set { target = value; hasPath = pathPending = true; }
		}
		internal static void Step()
		{
			foreach (var a in Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents(typeof(NavMeshAgent))).Cast<NavMeshAgent>())
			{
				if (!a.enabled || !a.hasPath) continue;
				if (a.pathPending) { a.pathPending = false; continue; }
				a.transform.position = Vector3.MoveTowards(a.transform.position, a.target, a.speed * Time.deltaTime);
				if (a.transform.position == a.target) a.hasPath = false;
			}
		}
	}

	/// <summary>Keeps its bytes as they are; nothing is decoded.</summary>
	public class Texture2D : Object
	{
		public int width, height;
		byte[] data = new byte[0];
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] bytes) { data = bytes ?? new byte[0]; return true; }
		public byte[] EncodeToPNG() => data;
	}

	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin { get; set; }
	}

	/// <summary>Buttons are pressed by the host by their text; labels are kept for the host to read.</summary>
	public static class GUILayout
	{
		public static void BeginArea(Rect area) { }
		public static void EndArea() { }
		public static void Label(string text) => Host.guiLabels.Add(text);
		public static bool Button(string text)
		{
			Host.guiButtons.Add(text);
			if (Host.guiPress != text) return false;
			Host.guiPress = null;
			return true;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
		public void AddField(string name, int value) => AddField(name, value.ToString());
	}

	/// <summary>
	/// Real HTTP, done when made. Only this machine is reached: a host named in the settings' hosts
	/// goes to the address given there, any other host fails with error set, as offline does.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string error, text = "";
		public byte[] bytes = new byte[0];
		public bool isDone => true;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			try
			{
				if (!Host.internetReachable) throw new InvalidOperationException("Network is unreachable");
				var uri = new Uri(url);
				if (Host.hosts.TryGetValue(uri.Host, out var to))
					uri = new UriBuilder(uri) { Scheme = "http", Host = to.Split(':')[0], Port = int.Parse(to.Split(':')[1]) }.Uri;
				else if (uri.Host != "127.0.0.1" && uri.Host != "localhost")
					throw new InvalidOperationException("Couldn't resolve host " + uri.Host);
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				var response = client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}

		public Texture2D texture
		{
			get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
		}
	}
}
