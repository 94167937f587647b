/*
 * A serializable list of buildings, filled from XML by XmlData.Read in Init.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuildingConfig {
	public List<Building> buildingList;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
