/*
 * Adds a CutSceneTextHandler to the given object and fills its string list and text anchor list
 * from the textList and anchorList child nodes, keeping each entry in document order.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class CutSceneTextHandlerReader : ComponentXmlReader
{

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string componentName = typeof(CutSceneTextHandler).Name;
        Assertion.Assert(node.Name.Equals(componentName), "Should be a node for " + componentName);

        CutSceneTextHandler _script = gameObject.AddComponent<CutSceneTextHandler>();

        // Other child names are ignored, and a list whose node is absent keeps the value the
        // component set.
        foreach (XmlNode childNode in node)
        {
            if (childNode.Name == "textList")
            {
                _script._stringList = ReadTextList(childNode);
            }
            else if (childNode.Name == "anchorList")
            {
                _script._stringAnchor = ReadAnchorList(childNode);
            }
        }
    }

    private List<string> ReadTextList(XmlNode node)
    {
        List<string> stringList = new List<string>();

        foreach (XmlNode childNode in node)
        {
            stringList.Add(childNode.Attributes.GetNamedItem("string").Value);
        }

        return stringList;
    }

    private List<TextAnchor> ReadAnchorList(XmlNode node)
    {
        List<TextAnchor> anchorList = new List<TextAnchor>();

        foreach (XmlNode childNode in node)
        {
            // Each anchor attribute must name a TextAnchor member, such as MiddleCenter, exactly
            // as spelled, or Enum.Parse throws.
            anchorList.Add((TextAnchor)System.Enum.Parse(typeof(TextAnchor), childNode.Attributes.GetNamedItem("anchor").Value));
        }

        return anchorList;
    }
}
