// Stand-in for the UnityScript runtime helpers that the scripts call.
using System;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly object[] items;
		public Array(params object[] items) { this.items = (object[])items.Clone(); }
		public object this[int index] => items[index];
	}

	public static class UnityBuiltins
	{
		/// <summary>The leading integer of the text, as JavaScript's parseInt reads it; no digits throw.</summary>
		public static int parseInt(string s)
		{
			s = (s ?? "").TrimStart();
			int i = s.Length > 0 && (s[0] == '-' || s[0] == '+') ? 1 : 0, start = i;
			while (i < s.Length && char.IsAsciiDigit(s[i])) i++;
			if (i == start) throw new FormatException($"parseInt: no number in \"{s}\"");
			return int.Parse(s.Substring(0, i));
		}
	}
}
