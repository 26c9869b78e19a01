/*
 * Fills a CharacterSpriteData component from the character XML resource named after the game
 * object. The speed comes from the first CharacterSpriteData element, and LoadClip turns each
 * clipdata element into a CharacterAnimationClip. The first clip also sets the initial transforms,
 * the frames and the current clip.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;

public class CharacterReader
{
    public void ReadXml(GameObject gameObject)
    {
        // The resource is looked up by the object's name, so renaming the object changes which
        // data file is read; the asset's string form is what gets parsed as XML.
        string filepath = (Resources.Load("Data/CharacterData/" + gameObject.name)).ToString();
        StringReader sr = new StringReader(filepath);
		// Consumes the first character of the text, so the XML reader starts from the second one.
		sr.Read();
        XmlReader reader = XmlReader.Create(sr);
        XmlDocument nDocument = new XmlDocument();
        nDocument.Load(reader);
        XmlNodeList nodes = nDocument.GetElementsByTagName("CharacterSpriteData");
        XmlNodeList clipNodes = nDocument.GetElementsByTagName("clipdata");

        CharacterSpriteData scriptData = gameObject.GetComponent<CharacterSpriteData>();

        if (scriptData == null)
        {
            scriptData = gameObject.AddComponent<CharacterSpriteData>();
        }

        // Clearing first lets a component that already exists be reloaded without keeping clips
        // from an earlier read.
        scriptData._animations.Clear();
        scriptData._speed = int.Parse(nodes[0].Attributes.GetNamedItem("speed").Value);

        int i = 0;
        foreach (XmlNode clipNode in clipNodes)
        {
            CharacterAnimationClip clip = LoadClip(clipNode);
            scriptData.AddAnimation(clip._name, clip);

            // Only the first clipdata element in document order becomes the starting clip.
            if (i == 0)
            {
                //first clip played is idle
                scriptData.SetClipTransforms(clip._name);
                scriptData.SetInitialFrames(clip);
                scriptData._currentClip = clip;
            }
            
            i++;
        }
    }

    private CharacterAnimationClip LoadClip(XmlNode node)
    {
        CharacterAnimationClip animClip = new CharacterAnimationClip();
        animClip._name = node.Attributes.GetNamedItem("name").Value;
        animClip._flip = bool.Parse(node.Attributes.GetNamedItem("flip").Value);

        //clip should have 5 child nodes with attributes
        for (int i = 0; i < node.ChildNodes.Count; i++)
        {
            // Child i fills slot i of every per-part array, so the arrays must hold at least as
            // many entries as the clip node has children; a missing attribute throws.
            XmlNode child = node.ChildNodes[i];
            animClip._clipIndex[i] = int.Parse(child.Attributes.GetNamedItem("clipindex").Value);
            animClip._active[i] = bool.Parse(child.Attributes.GetNamedItem("active").Value);
            animClip._flipx[i] = bool.Parse(child.Attributes.GetNamedItem("flipx").Value);
            animClip._offsets[i].x = float.Parse(child.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture);
            animClip._offsets[i].y = float.Parse(child.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture);
            animClip._offsets[i].z = float.Parse(child.Attributes.GetNamedItem("z").Value, CultureInfo.InvariantCulture);
        }

        return animClip;
    }

}
