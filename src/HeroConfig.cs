/*
 * Holds the hero list read from XML: one Hero child element per entry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HeroConfig {
	public List<Hero> heroList;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
