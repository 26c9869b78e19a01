using System.Xml;
using UnityEngine;

internal class EnqueuedAnimationsReader : ComponentXmlReader
{
    public EnqueuedAnimationsReader()
    {
    }

    /// <summary>
    /// Reads the xml and adds the EnqueuedAnimations component.
    /// </summary>
    /// <param name="node">Node.</param>
    /// <param name="gameObject">Game object.</param>
    public void ReadXml(XmlNode node, GameObject gameObject)
    {

        string enqueuedAnimationsTypeName = typeof(EnqueuedAnimations).Name;

        Assertion.Assert(node.Name.Equals(enqueuedAnimationsTypeName), "Should be a node for "
            + enqueuedAnimationsTypeName);

        // The component needs no settings; adding it queues all animations on the object.
        gameObject.AddComponent<EnqueuedAnimations>();
    }
}
