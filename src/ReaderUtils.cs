/*
 * Static helpers that turn an XML node's x, y, z or r, g, b, a attributes into Vector3, Vector2 or
 * Color values for the component readers.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

internal class ReaderUtils
{
    public ReaderUtils()
    {
    }

    public static Vector3 ParseVector3(XmlNode node)
    {
        // Every attribute is required: GetNamedItem returns null for a missing one, and reading
        // .Value then throws a NullReferenceException.
        Vector3 vector;
        // float.Parse is given the invariant culture, so "0.5" reads the same under any locale.
        vector.x = float.Parse(node.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
        vector.y = float.Parse(node.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);
        vector.z = float.Parse(node.Attributes.GetNamedItem("z").Value, CultureInfo.InvariantCulture);

        return vector;
    }

    public static Vector2 ParseVector2(XmlNode node)
    {
        // Only x and y are read; a z attribute, if present, is ignored.
        Vector2 vector;
        vector.x = float.Parse(node.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
        vector.y = float.Parse(node.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);

        return vector;
    }

    public static Color ParseColor(XmlNode node)
    {
        // Alpha is required here, unlike the colors in GMTexteReader, which read only r, g and b.
        Color color;
        color.r = float.Parse(node.Attributes.GetNamedItem("r").Value, CultureInfo.InvariantCulture);
        color.g = float.Parse(node.Attributes.GetNamedItem("g").Value, CultureInfo.InvariantCulture);
        color.b = float.Parse(node.Attributes.GetNamedItem("b").Value, CultureInfo.InvariantCulture);
        color.a = float.Parse(node.Attributes.GetNamedItem("a").Value, CultureInfo.InvariantCulture);

        return color;
    }
}
