// Stand-in for the Android push plug-in: enablePush registers the device and sends
// OnRegistered(apid) to the GameObject named in its gameObjectName field.
using System;
using UnityEngine;

public static class PushPlugin
{
	public static readonly System.Collections.Generic.List<string> registered = new System.Collections.Generic.List<string>();

	internal static object Call(AndroidJavaClass plugin, string method, object[] args)
	{
		Debug.Log("[push] " + method);
		if (method != "enablePush") return null;
		var target = plugin.GetStatic<string>("gameObjectName");
		var apid = Guid.NewGuid().ToString("N");
		registered.Add(apid);
		Host.Post(() => GameObject.Find(target)?.SendMessage("OnRegistered", apid));
		return null;
	}
}
