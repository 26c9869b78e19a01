/*
 * Adds a Camera and a GUILayer to the given object and sets the camera's projection mode,
 * orthographic size and clip planes from the attributes of a node named after the Camera type.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

class CameraReader : ComponentXmlReader
{
    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string componentName = typeof(Camera).Name;
        Assertion.Assert(node.Name.Equals(componentName), "Should be a node for " + componentName);

        Camera camera = gameObject.AddComponent<Camera>();

        bool isOrthographic = bool.Parse(node.Attributes.GetNamedItem("isOrthoGraphic").Value);
        camera.isOrthoGraphic = isOrthographic;

        // InvariantCulture makes a value such as 5.5 parse the same way on machines whose locale
        // uses a decimal comma.
        float orthographicSize = float.Parse(node.Attributes.GetNamedItem("size").Value, CultureInfo.InvariantCulture);
        camera.orthographicSize = orthographicSize;

        float nearClip = float.Parse(node.Attributes.GetNamedItem("near").Value, CultureInfo.InvariantCulture);
        camera.nearClipPlane = nearClip;

        float farClip = float.Parse(node.Attributes.GetNamedItem("far").Value, CultureInfo.InvariantCulture);
        camera.farClipPlane = farClip;

        GUILayer guiLayer = gameObject.AddComponent<GUILayer>();
    }
}
