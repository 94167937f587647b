/*
 * Holds the missions from XML: MissionObject elements that nest MissionLevel and MissionReward
 * elements, all read recursively.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MissionConfig {
	public List<MissionObject> objects;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
