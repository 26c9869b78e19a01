/*
 * Creates a CutSceneAnimationHandler on the given object from a node named after that type. The
 * fade duration and end style come from attributes. A helper turns each of the animationList,
 * animationTypes and useFade child nodes into a list that keeps the document order of its entries.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

class CutSceneAnimationHandlerReader : ComponentXmlReader
{

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string componentName = typeof(CutSceneAnimationHandler).Name;
        Assertion.Assert(node.Name.Equals(componentName), "Should be a node for " + componentName);

        CutSceneAnimationHandler s = gameObject.AddComponent<CutSceneAnimationHandler>();

        s.fadeDuration = float.Parse(node.Attributes.GetNamedItem("fadeDuration").Value, System.Globalization.CultureInfo.InvariantCulture);
        // Enum.Parse here is case-sensitive and throws when the text names no CutSceneEndStyle
        // member.
        s.endStyle = (CutSceneEndStyle)System.Enum.Parse(typeof(CutSceneEndStyle), node.Attributes.GetNamedItem("endStyle").Value);

        // Child names other than the three below are ignored. A missing list leaves that field as
        // the component set it, and a repeated name overwrites the earlier list.
        foreach (XmlNode childNode in node)
        {
            if (childNode.Name == "animationList")
            {
                s.animationList = ReadAnimationList(childNode);
            }

            if (childNode.Name == "animationTypes")
            {
                s.animationTypes = ReadAnimationTypes(childNode);
            }

            if (childNode.Name == "useFade")
            {
                s.useFade = ReadUseFade(childNode);
            }
        }
    }
    
    private List<string> ReadAnimationList(XmlNode node)
    {
        List<string> animList = new List<string>();

        foreach (XmlNode childNode in node)
        {
            animList.Add(childNode.Attributes.GetNamedItem("animation").Value);
        }

        return animList;
    }

    /// <summary>
    /// Each type attribute must name a CutSceneAnimationStyle member exactly, or Enum.Parse throws.
    /// </summary>
    private List<CutSceneAnimationStyle> ReadAnimationTypes(XmlNode node)
    {
        List<CutSceneAnimationStyle> animTypeList = new List<CutSceneAnimationStyle>();

        foreach (XmlNode childNode in node)
        {
            CutSceneAnimationStyle style = (CutSceneAnimationStyle)System.Enum.Parse(typeof(CutSceneAnimationStyle), childNode.Attributes.GetNamedItem("type").Value);
            animTypeList.Add(style);
        }

        return animTypeList;
    }

    /// <summary>
    /// bool.Parse accepts True or False in any letter case and throws on any other text.
    /// </summary>
    private List<bool> ReadUseFade(XmlNode node)
    {
        List<bool> animUseFadeList = new List<bool>();
        
        foreach (XmlNode childNode in node)
        {
            animUseFadeList.Add(bool.Parse(childNode.Attributes.GetNamedItem("useFade").Value));
        }

        return animUseFadeList;
    }
}
