/*
 * Saves and restores the achievements as child elements through XmlData's Init and GetXML.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerProfile {
	public List<AchievementObject> achievements;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}

	public string GetXML() {
		return XmlData.Write(this);
	}
}
