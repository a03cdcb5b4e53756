using UnityEngine;
using System.Xml;

public static class XMLManager {

	public static XmlDocument getLevelXML (int level) {
		TextAsset asset = Resources.Load<TextAsset>("Levels/level" + level);
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		return doc;
	}
}
