using System;
using System.Collections.Generic;

[Serializable]
public class BattleFieldProfile {
	/// <summary>One entry per fortress, in the editor's order: 1 placed, 0 removed.</summary>
	public List<int> fortressList;
	public int maxBuildingPoint;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}

	public string GetXML() {
		return XmlData.Write(this);
	}
}
