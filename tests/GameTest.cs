using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with the example's scenes, its own data folder, fresh plug-in
/// stand-ins, and the server stand-in on a port of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected static readonly int Port = FreePort();
	static ServerStandIn server;
	static readonly TextWriter console = Console.Out;
	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.persistentDataPath = data;
		Host.hosts["graph.facebook.com"] = "127.0.0.1:" + Port;
		server?.Stop();
		server = ServerStandIn.Start(Port);
		Scenes.Register();
		SocialHelper.Reset();
		GoogleIAB.Reset();
		TapjoyAndroid.Reset();
		LevelSetup.levelIndexToSet = 1;
	}

	protected static ServerStandIn Server => server;

	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		var port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Loads a scene and runs its first frame, with the game's server on this test's port.</summary>
	protected void Load(string scene)
	{
		Host.LoadScene(scene);
		DataManager.app.serverURL = "http://127.0.0.1:" + Port;
		Host.Frame();
	}

	protected static GameObject Find(string path) => Host.Find(path, true);
	protected static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();
	protected static string Text(string path) => Get<UILabel>(path).text;
	protected static void Press(string path) { Program.Press(path); Host.Frame(); }
	protected static void Run(float seconds) => Host.Run(seconds);

	public void Dispose()
	{
		Console.SetOut(console);
		Host.Reset();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}
}
