/*
 * Parses the given XML and keeps nothing; malformed text throws XmlException.
 */
using System;
using System.Xml;

[Serializable]
public class ShareConfig {
	public void Init(string xml) {
		new XmlDocument().LoadXml(xml);
	}
}
