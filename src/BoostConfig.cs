/*
 * A serializable list of boosts, filled from XML by XmlData.Read in Init.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BoostConfig {
	public List<BoostObject> BoostList;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
