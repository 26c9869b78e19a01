/*
 * Internal contract for applying an XML node's data to a Unity GameObject.
 */
using UnityEngine;
using System.Xml;

internal interface ComponentXmlReader {
	void ReadXml(XmlNode node, GameObject gameObject);
}
