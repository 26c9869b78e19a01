/*
 * Reads one character's animation clips from an XML resource, turning each clipdata element into a
 * CharacterAnimationClip whose per-frame arrays are filled from that element's children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

internal class CharacterLoader {
	public CharacterLoader() {
	}
	
	public static List<CharacterAnimationClip> LoadClips(string ID)
	{
		List<CharacterAnimationClip> clips = new List<CharacterAnimationClip>();
		List<XmlNode> nodes = new List<XmlNode>();
		// Resource path is Data/CharacterData/ plus ID, and only clipdata children of
		// CharacterSpriteData elements are used, in document order.
		nodes = XMLReaderUtils.ParseXMLByElementName("Data/CharacterData/" + ID, "CharacterSpriteData", "clipdata");
		foreach (XmlNode node in nodes) {
			clips.Add (LoadClip (node));	
		}
		return clips;
	}
	
	private static CharacterAnimationClip LoadClip(XmlNode node)
	{
		CharacterAnimationClip clip = new CharacterAnimationClip();
		clip._name = node.Attributes.GetNamedItem("name").Value;
		clip._flip = bool.Parse(node.Attributes.GetNamedItem ("flip").Value);
		// Child i fills slot i of every array, so the arrays must already be at least as long as
		// the child count, and each child needs all six attributes.
		for (int i=0; i <node.ChildNodes.Count; i++) {
			XmlNode inner = node.ChildNodes[i];
			clip._clipIndex[i] = int.Parse (inner.Attributes.GetNamedItem("clipindex").Value);
			clip._active[i] = bool.Parse(inner.Attributes.GetNamedItem ("active").Value);
			clip._flipx[i] = bool.Parse (inner.Attributes.GetNamedItem ("flipx").Value);
			clip._offsets[i].x = float.Parse (inner.Attributes.GetNamedItem ("x").Value, CultureInfo.InvariantCulture);
			clip._offsets[i].y = float.Parse (inner.Attributes.GetNamedItem ("y").Value, CultureInfo.InvariantCulture);
			clip._offsets[i].z = float.Parse (inner.Attributes.GetNamedItem ("z").Value, CultureInfo.InvariantCulture);
		}
		return clip;
	}
}
