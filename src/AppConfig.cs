/*
 * Serializable app settings, filled from XML by XmlData.Read in Init.
 */
using System;

[Serializable]
public class AppConfig {
	public string appKey, appSecret, serverURL;

	public void Init(string xml) {
		XmlData.Read(this, xml);
	}
}
