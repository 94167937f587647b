/*
 * Holds the spells read from XML: one Spell child element per entry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SpellConfig {
	public List<Spell> spellList;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
