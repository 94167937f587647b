/*
 * The player's profile as one XML element whose attributes are these fields, read by Init and
 * written by GetXML.
 */
using System;

[Serializable]
public class HeroProfile {
	public int Level, Exp, Money, Gem, LevelFarm, LevelArcher, LevelWarrior, LevelHeavy, LevelRanger, LevelKnight;
	public string Body;
	public int SpellPoint, Spell1, Spell2, Spell3, Spell4;

	/// <summary>
	/// Attributes missing from the XML leave their fields unchanged.
	/// </summary>
	public void Init(string xml) {
		XmlData.Read(this, xml);
	}

	public string GetXML() {
		return XmlData.Write(this);
	}
}
