/*
 * Saves and restores the stars per level as LevelStar child elements through XmlData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelProfile {
	public List<LevelStar> levelList;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}

	public string GetXML() {
		return XmlData.Write(this);
	}
}
