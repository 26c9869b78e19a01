/*
 * Adds a FadeTransition to the object and fills its time, alpha range and start flag from the
 * node's attributes, plus an optional color from a fadeColor child.
 */
using System.Xml;
using UnityEngine;
using System.Globalization;

internal class FadeTransitionReader : ComponentXmlReader
{
    public FadeTransitionReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string fadeTransitionTypeName = typeof(FadeTransition).Name;

        Assertion.Assert(node.Name.Equals(fadeTransitionTypeName), "Should be a node for "
            + fadeTransitionTypeName);

        // AddComponent runs FadeTransition's Awake immediately, before the values below are
        // assigned.
        FadeTransition fadeTransition = gameObject.AddComponent<FadeTransition>();

        // All floats are parsed with the invariant culture, so "0.75" reads the same under any
        // locale.
        float fadeTime = float.Parse(node.Attributes.GetNamedItem("fadeTime").Value, CultureInfo.InvariantCulture);
        fadeTransition.fadeTime = fadeTime;

        float alphaFrom = float.Parse(node.Attributes.GetNamedItem("alphaFrom").Value, CultureInfo.InvariantCulture);
        fadeTransition.alphaFrom = alphaFrom;

        float alphaTo = float.Parse(node.Attributes.GetNamedItem("alphaTo").Value, CultureInfo.InvariantCulture);
        fadeTransition.alphaTo = alphaTo;

        bool startOnAwake = bool.Parse(node.Attributes.GetNamedItem("startOnAwake").Value);
        fadeTransition.startOnAwake = startOnAwake;

        foreach (XmlNode subNode in node)
        {
            if ("fadeColor".Equals(subNode.Name))
            {
                fadeTransition.fadeColor = ReaderUtils.ParseColor(subNode);
            }
        }
    }
}
