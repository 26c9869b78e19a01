/*
 * Builds a Unity Animation component on the given object from a cutscene XML node, which must be
 * named after the Animation type, as CutSceneManager's reader map dispatches it. Asset paths in
 * the XML become Resources paths, the main clip is loaded, each child node's clip is registered on
 * the component, and the object is activated when the clip plays automatically.
 */
using UnityEngine;
using System.Xml;

class AnimationReader : ComponentXmlReader
{
    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string componentName = typeof(Animation).Name;
        Assertion.Assert(node.Name.Equals(componentName), "Should be a node for " + componentName);

        string animationClipStr = node.Attributes.GetNamedItem("animationClip").Value;
		
		// Turns a project asset path into a Resources.Load path:
		// Assets/Game/Resources/Anims/Walk.anim becomes Anims/Walk once the extension is removed
		// below.
		if (animationClipStr.Contains("/Game/"))
		{
			animationClipStr = animationClipStr.Replace("Assets/Game/Resources/", string.Empty);		
		} else
		{
			animationClipStr = animationClipStr.Replace("Assets/Resources/", string.Empty);		
		}
		
        animationClipStr = animationClipStr.Replace(".anim", string.Empty);

        AnimationClip animationClip = (AnimationClip)Resources.Load(animationClipStr, typeof(AnimationClip));

        // With no main clip the method returns before adding any component, so neither the child
        // clips nor playAutomatically are read.
        if (animationClip == null)
        {
            return;
        }

        Animation animationComp = gameObject.AddComponent<Animation>();
        animationComp.clip = animationClip;
        bool playAutomatically = bool.Parse(node.Attributes.GetNamedItem("playAutomatically").Value);
        animationComp.playAutomatically = playAutomatically;

        foreach (XmlNode childNode in node)
        {
            string clipName = childNode.Attributes.GetNamedItem("path").Value;

            if (clipName.Contains("/Game/"))
            {
                clipName = clipName.Replace("Assets/Game/Resources/", string.Empty);
            } else
            {
                clipName = clipName.Replace("Assets/Resources/", string.Empty);
            }
            
            clipName = clipName.Replace(".anim", string.Empty);

            AnimationClip clip = (AnimationClip)Resources.Load(clipName, typeof(AnimationClip));

            // A child clip that fails to load is logged and skipped while the rest are still
            // added, each under its asset name.
            if (!clip)
            {
                Debug.LogWarning("CANNOT FIND CLIP: " + clipName);
                continue;
            }

            animationComp.AddClip(clip, clip.name);
        }

        if (playAutomatically)
        {
            gameObject.SetActive(true);
        }
    }
}
