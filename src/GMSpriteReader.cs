/*
 * Adds a GMSprite named by collection and sprite attributes. The collection resolves under a
 * cutscene folder, or under a UI folder when its name contains "particles", and the material's
 * _Cutoff is set.
 */
using System.Xml;
using UnityEngine;

public class GMSpriteReader : ComponentXmlReader
{
    public GMSpriteReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {

        string gmSpriteTypeName = typeof(GMSprite).Name;
        Assertion.Assert(node.Name.Equals(gmSpriteTypeName),
            "Should be a node for " + gmSpriteTypeName);

        string collection = node.Attributes.GetNamedItem("collection").Value;
        string sprite = node.Attributes.GetNamedItem("sprite").Value;
        string baseString = "SpriteCollections/Cutscenes/";
        if (collection.Contains ("particles"))
        {
            baseString = "SpriteCollections/UI/";
        }

        GMSprite gmSprite = gameObject.AddComponent<GMSprite>();
        gmSprite.SetSpriteDetails(baseString + collection, sprite);

        // The object needs a MeshRenderer by this point. Reading .material gives this renderer its
        // own material instance, so the 0.1 cutoff affects only this sprite.
        Material spriteMaterial = gameObject.GetComponent<MeshRenderer>().material;
        spriteMaterial.SetFloat("_Cutoff", 0.1f);
    }
}
