using System.IO;
using System.Xml;

internal class XmlUtils
{
    private XmlUtils()
    {
    }

    /// <summary>
    /// Gets an attribute from a node.
    /// </summary>
    /// <returns>The attribute.</returns>
    /// <param name="node">Node.</param>
    /// <param name="attribute">Attribute.</param>
    public static string GetAttribute(XmlNode node, string attribute)
    {
        // The assertion names the missing attribute's variable instead of returning null.
        XmlNode attributeNode = node.Attributes.GetNamedItem(attribute);
        Assertion.AssertNotNull(attributeNode, "attributeNode");
        return attributeNode.Value;
    }

    /// <summary>
    /// Loads UTF8 XML.
    /// </summary>
    /// <returns>The UTF8 XML.</returns>
    /// <param name="xmlString">Xml string.</param>
    public static XmlDocument LoadUtf8Xml(string xmlString)
    {
        StringReader r = new StringReader(xmlString);
        // Drops the first character before parsing, which assumes the string starts with a byte
        // order mark.
        r.Read();
        XmlReader reader = XmlReader.Create(r);

        XmlDocument xml = new XmlDocument();
        xml.Load(reader);
        return xml;
    }
}
