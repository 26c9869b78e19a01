using System.Xml;
using UnityEngine;

/// <summary>
/// Static helpers that read required float attributes; a missing one throws and a malformed number
/// throws FormatException.
/// </summary>
internal class ReaderUtils
{
    public ReaderUtils()
    {
    }

    public static Vector3 ParseVector3(XmlNode node)
    {
        Vector3 vector;
        // float.Parse uses the current culture, so a decimal comma locale would misread "0.5".
        vector.x = float.Parse(node.Attributes.GetNamedItem("x").Value);
        vector.y = float.Parse(node.Attributes.GetNamedItem("y").Value);
        vector.z = float.Parse(node.Attributes.GetNamedItem("z").Value);

        return vector;
    }

    public static Vector2 ParseVector2(XmlNode node)
    {
        Vector2 vector;
        vector.x = float.Parse(node.Attributes.GetNamedItem("x").Value);
        vector.y = float.Parse(node.Attributes.GetNamedItem("y").Value);

        return vector;
    }

    public static Color ParseColor(XmlNode node)
    {
        Color color;
        color.r = float.Parse(node.Attributes.GetNamedItem("r").Value);
        color.g = float.Parse(node.Attributes.GetNamedItem("g").Value);
        color.b = float.Parse(node.Attributes.GetNamedItem("b").Value);
        // Alpha is required here, unlike the text color read in GMTexteReader.
        color.a = float.Parse(node.Attributes.GetNamedItem("a").Value);

        return color;
    }
}
