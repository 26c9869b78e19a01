using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The Audio Player Reader creates an SoundPlayer Component based on xml.
/// </summary>
internal class SoundPlayerReader : ComponentXmlReader
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SoundPlayerReader"/>
    /// class.
    /// </summary>
    public SoundPlayerReader()
    {
    }

    /// <summary>
    /// Reads the xml object.
    /// </summary>
    /// <param name="node">Node.</param>
    /// <param name="gameObject">Game object.</param>
    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string soundPlayerTypeName = typeof(SoundPlayer).Name;
        Assertion.Assert(node.Name.Equals(soundPlayerTypeName),
                         "Should be a node for " + soundPlayerTypeName);

        SoundPlayer soundPlayerComponent = gameObject.AddComponent<SoundPlayer>();

        // Keys and clips are kept in step so that index i of each array belongs to the same child
        // node.
        IList<string> tmpKeys = new List<string>();
        IList<AudioClip> tmpClips = new List<AudioClip>();
        foreach (XmlNode subNode in node)
        {
            string key = subNode.Attributes.GetNamedItem("key").Value;
            tmpKeys.Add(key);

            string path = subNode.Attributes.GetNamedItem("path").Value;
            // A path that does not resolve gives a null clip that is still stored, which keeps
            // indices aligned.
            AudioClip clip = (AudioClip)Resources.Load(path,
                                                        typeof(AudioClip));
            tmpClips.Add(clip);

        }

        soundPlayerComponent.keys = new string[tmpKeys.Count];
        tmpKeys.CopyTo(soundPlayerComponent.keys, 0);

        // Sized by the key count, which always equals the clip count because both lists are filled
        // in the same loop.
        soundPlayerComponent.clips = new AudioClip[tmpKeys.Count];
        tmpClips.CopyTo(soundPlayerComponent.clips, 0);
    }
}
