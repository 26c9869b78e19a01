/*
 * Adds a ProceduralTexturedQuad and loads its texture from Resources by the node's texture path.
 * Child nodes set the optional corner UVs and a modulation color, and then the mesh is generated.
 */
using System.Xml;
using UnityEngine;

internal class ProceduralTexturedQuadReader : ComponentXmlReader
{
    public ProceduralTexturedQuadReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string quadTypeName = typeof(ProceduralTexturedQuad).Name;
        Assertion.Assert(node.Name.Equals(quadTypeName),
                         "Should be a node for " + quadTypeName);

        // The scale is saved before the component is added and restored after GenerateMesh, so any
        // change adding or generating makes to localScale is undone.
        Vector3 originalScale = gameObject.transform.localScale;

        ProceduralTexturedQuad quad = gameObject.AddComponent<ProceduralTexturedQuad>();
        string textureResource = node.Attributes.GetNamedItem("texture").Value;
        Texture texture = (Texture)Resources.Load(textureResource, typeof(Texture));
        // A texture that does not load throws, so no quad is left without a texture.
        if (texture == null)
        {
            throw new System.InvalidProgramException(
                "Texture not loaded: " + textureResource);
        }
        quad.texture = texture;

        // Children with other names are ignored, and corners not listed keep the component's
        // defaults.
        foreach (XmlNode subNode in node)
        {
            if ("topLeftUv".Equals(subNode.Name))
            {
                quad.topLeftUv = ReaderUtils.ParseVector2(subNode);
            }
            else if ("topRightUv".Equals(subNode.Name))
            {
                quad.topRightUv = ReaderUtils.ParseVector2(subNode);
            }
            else if ("bottomLeftUv".Equals(subNode.Name))
            {
                quad.bottomLeftUv = ReaderUtils.ParseVector2(subNode);
            }
            else if ("bottomRightUv".Equals(subNode.Name))
            {
                quad.bottomRightUv = ReaderUtils.ParseVector2(subNode);
            }
            else if ("modulationColor".Equals(subNode.Name))
            {
                quad.modulationColor = ReaderUtils.ParseColor(subNode);
            }
        }

        quad.GenerateMesh();
        gameObject.transform.localScale = originalScale;
    }
}
