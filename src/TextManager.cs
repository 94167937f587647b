using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Texts by key from the XML assets under Resources/Text: &lt;texts&gt;&lt;text key="..." left="..."
/// right="..." sprite="..."&gt;text&lt;/text&gt;&lt;/texts&gt;. The menu asset loads on first use, the others add
/// to it when loaded. Dialog pages are keyed "Level N-k" and "Defeat Level N-k", with the
/// speakers' sprite names in left and right; mini tutorials, keyed by level number, load in LoadTextMiniTutorial.
/// </summary>
public static class TextManager {
	static Dictionary<string, XmlElement> texts, miniTutor;

	static Dictionary<string, XmlElement> Texts {
		get { return texts ?? (texts = Load("menu", new Dictionary<string, XmlElement>())); }
	}

	static Dictionary<string, XmlElement> Load(string name, Dictionary<string, XmlElement> dic) {
		var asset = Resources.Load("Text/" + name) as TextAsset;
		if (asset != null) {
			var doc = new XmlDocument();
			doc.LoadXml(asset.text);
			foreach (XmlElement e in doc.GetElementsByTagName("text")) dic[e.GetAttribute("key")] = e;
		}
		return dic;
	}

	static string Attribute(Dictionary<string, XmlElement> dic, string key, string name) {
		XmlElement e;
		return dic.TryGetValue(key, out e) ? (name == null ? e.InnerText : e.GetAttribute(name)) : null;
	}

	public static string GetText(string key) {
		return Attribute(Texts, key, null) ?? key;
	}

	public static void LoadTextAssetName(string name) {
		Load(name, Texts);
	}

	public static void LoadTextMiniTutorial() {
		miniTutor = Load("mini_tutorial", new Dictionary<string, XmlElement>());
	}

	public static bool CheckHaveMiniTutorForLevel(int level) {
		return miniTutor.ContainsKey(level.ToString());
	}

	public static string GetTextMiniTutorial(int level) {
		return Attribute(miniTutor, level.ToString(), null);
	}

	public static string GetSpriteNameMiniTutorialForLevel(int level) {
		return Attribute(miniTutor, level.ToString(), "sprite");
	}

	public static int GetDialogPageLength(string key) {
		var n = 0;
		while (Texts.ContainsKey(key + "-" + (n + 1))) n++;
		return n;
	}

	public static string GetLeftSprite(string key) {
		return Attribute(Texts, key, "left");
	}

	public static string GetRightSprite(string key) {
		return Attribute(Texts, key, "right");
	}
}
