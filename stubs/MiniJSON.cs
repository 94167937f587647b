// Stand-in for the MiniJSON decoder that the scripts call; it hands on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Objects as Dictionary&lt;string,object&gt;, arrays as List&lt;object&gt;, whole numbers as long,
		/// others as double; null for null or malformed text.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: var d = new Dictionary<string, object>(); foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value); return d;
				case JsonValueKind.Array: var l = new List<object>(); foreach (var x in e.EnumerateArray()) l.Add(Read(x)); return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out var n) ? (object)n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
