// Stand-in for the Java bridge: calls go to stand-ins of the Android side, found by Java class name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();
		/// <summary>The Android side's stand-ins: the end of a class name to a handler of static calls (class, method, arguments).</summary>
		public static readonly Dictionary<string, Func<AndroidJavaClass, string, object[], object>> standIns =
			new Dictionary<string, Func<AndroidJavaClass, string, object[], object>>();

		static AndroidJavaClass()
		{
			statics["com.unity3d.player.UnityPlayer"] = new Dictionary<string, object> { ["currentActivity"] = new AndroidJavaObject("android.app.Activity") };
			standIns["push.MainActivity"] = PushPlugin.Call;
		}

		public AndroidJavaClass(string className) : base(className)
		{
			if (!statics.ContainsKey(className)) statics[className] = new Dictionary<string, object>();
		}
		public T GetStatic<T>(string field) => statics[className].TryGetValue(field, out var v) ? (T)v : default;
		public void SetStatic<T>(string field, T value) => statics[className][field] = value;
		public void CallStatic(string method, params object[] args) => CallStatic<object>(method, args);
		public T CallStatic<T>(string method, params object[] args)
		{
			foreach (var s in standIns) if (className.EndsWith(s.Key)) return (T)s.Value(this, method, args);
			Debug.Log("[android] no " + className + "." + method);
			return default;
		}
	}
}
