// Stand-in for the game's server (storage, news, usage) and for the social network's two address
// calls that the scripts make (a user's names, a user's picture): an HTTP server on 127.0.0.1,
// keeping everything in memory, printing a line for each request it answers.
// Run: Server [port, default 8642] [news message] [news url].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class ServerStandIn
{
	public readonly int port;
	/// <summary>The news item /news/get answers; no message, no news.</summary>
	public string newsMessage, newsUrl;
	/// <summary>Saved data by fbid, and the devices /usage/add recorded.</summary>
	public readonly Dictionary<string, string> storage = new Dictionary<string, string>();
	public readonly List<(string fbid, string os, string apid)> devices = new List<(string, string, string)>();
	readonly Dictionary<string, (string first, string last, string picture)> users;
	readonly HttpListener listener = new HttpListener();

	public static void Main(string[] args)
	{
		var server = Start(args.Length > 0 ? int.Parse(args[0]) : 8642, args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : "");
		Console.WriteLine($"Server stand-in on http://127.0.0.1:{server.port}/ (Ctrl+C stops it)");
		var stop = new ManualResetEventSlim();
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		stop.Wait();
		server.Stop();
	}

	/// <summary>Starts a server on 127.0.0.1:port in this process; Stop() ends it.</summary>
	public static ServerStandIn Start(int port, string newsMessage = null, string newsUrl = "") => new ServerStandIn(port, newsMessage, newsUrl);

	ServerStandIn(int port, string newsMessage, string newsUrl)
	{
		this.port = port; this.newsMessage = newsMessage; this.newsUrl = newsUrl;
		users = SocialUsers();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop() { if (listener.IsListening) listener.Stop(); listener.Close(); }

	// The social users' names and picture files, from the "social" section of stubsettings.json beside the program.
	static Dictionary<string, (string, string, string)> SocialUsers()
	{
		var file = Path.Combine(AppContext.BaseDirectory, "stubsettings.json");
		var result = new Dictionary<string, (string, string, string)>();
		if (File.Exists(file) && JsonDocument.Parse(File.ReadAllText(file)).RootElement.TryGetProperty("social", out var s) && s.TryGetProperty("users", out var list))
			foreach (var u in list.EnumerateArray())
				result[u.GetProperty("id").GetString()] = (Text(u, "first_name"), Text(u, "last_name"), Text(u, "picture"));
		return result;
	}
	static string Text(JsonElement e, string name) => e.TryGetProperty(name, out var v) ? v.GetString() : "";

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
			try { Answer(ctx); } catch (Exception e) { Console.Error.WriteLine(e); } finally { ctx.Response.Close(); }
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		var form = Form(new StreamReader(ctx.Request.InputStream).ReadToEnd());
		string F(string key) => form.TryGetValue(key, out var v) ? v : "";
		var path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
		Console.WriteLine("[server] /" + string.Join("/", path) + (F("fbid") != "" ? " fbid=" + F("fbid") : users.ContainsKey(path[0]) ? " id=" + path[0] : ""));
		if (path.Length == 2 && path[1] == "picture.png" && users.TryGetValue(path[0], out var owner) && owner.picture != "")
		{
			ctx.Response.ContentType = "image/png";
			ctx.Response.OutputStream.Write(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, owner.picture)));
			return;
		}
		object reply;
		lock (storage)
			switch (string.Join("/", path))
			{
				case "storage/load":
					reply = storage.TryGetValue(F("fbid"), out var data) ? new { status = "succeeded", num_rows = 1, data } : new { status = "succeeded", num_rows = 0 };
					break;
				case "storage/save": storage[F("fbid")] = F("data"); reply = Succeeded; break;
				case "storage/remove": storage.Remove(F("fbid")); reply = Succeeded; break;
				case "news/get":
					reply = string.IsNullOrEmpty(newsMessage) ? new { status = "failed" } : new { status = "succeeded", data = new { message = newsMessage, url = newsUrl ?? "", image = "" } };
					break;
				case "usage/add": devices.Add((F("fbid"), F("os"), F("apid"))); reply = Succeeded; break;
				default:
					reply = !users.TryGetValue(path[0], out var user) ? null
						: path.Length == 1 ? new { id = path[0], first_name = user.first, last_name = user.last }
						: path.Length == 2 && path[1] == "picture" ? new { data = new { is_silhouette = user.picture == "",
							url = user.picture == "" ? "" : $"http://127.0.0.1:{port}/{path[0]}/picture.png" } } : null;
					break;
			}
		if (reply == null) { ctx.Response.StatusCode = 404; reply = new { error = "not found" }; }
		var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
		ctx.Response.ContentType = "application/json";
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body);
	}

	static readonly object Succeeded = new { status = "succeeded" };

	// An application/x-www-form-urlencoded body.
	static Dictionary<string, string> Form(string body) => body.Split('&', StringSplitOptions.RemoveEmptyEntries)
		.Select(p => p.Split('=', 2)).GroupBy(p => Decode(p[0])).ToDictionary(g => g.Key, g => Decode(g.Last().ElementAtOrDefault(1) ?? ""));
	static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
}
