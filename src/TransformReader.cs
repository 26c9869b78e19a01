/*
 * Applies position, rotation and scale child nodes to the object's transform, all in local space,
 * with rotation taken as Euler angles in degrees.
 */
using System.Xml;
using UnityEngine;

internal class TransformReader : ComponentXmlReader
{
    public TransformReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string transformTypeName = typeof(Transform).Name;
        Assertion.Assert(node.Name.Equals(transformTypeName),
                         "Should be a node for " + transformTypeName);

        Transform t = gameObject.transform;

        // Each child is optional and applied in document order: a repeated child overwrites the
        // earlier one, and unknown names are ignored.
        foreach (XmlNode subNode in node)
        {
            if ("position".Equals(subNode.Name))
            {
                Vector3 position = ReaderUtils.ParseVector3(subNode);
                t.localPosition = position;
            }
            else if ("rotation".Equals(subNode.Name))
            {
                Vector3 rotation = ReaderUtils.ParseVector3(subNode);
                t.localEulerAngles = rotation;
            }
            else if ("scale".Equals(subNode.Name))
            {
                Vector3 scale = ReaderUtils.ParseVector3(subNode);
                t.localScale = scale;
            }
        }
    }
}
