/*
 * Holds the city list read from XML: each LevelCity child element becomes one entry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CityConfig {
	public List<LevelCity> levelCityList;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
