/*
 * A reader that accepts a node and adds nothing to the game object.
 */
using System.Xml;
using UnityEngine;

internal class DummyReader : ComponentXmlReader
{
    public DummyReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
    }
}
