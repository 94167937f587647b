/*
 * Holds the purchase items read from XML: one IAPItem child element each.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IAPConfig {
	public List<IAPItem> items;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
