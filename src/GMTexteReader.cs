using System.Globalization;
using System.Xml;
using UnityEngine;

public class GMTexteReader : ComponentXmlReader
{
    public GMTexteReader()
    {
    }

    public void ReadXml(XmlNode node, GameObject gameObject)
    {
        string gmTextTypeName = typeof(GMText).Name;
        Assertion.Assert(node.Name.Equals(gmTextTypeName),
                         "Should be a node for " + gmTextTypeName);
        string textString = node.Attributes.GetNamedItem("string").Value;
        string prefab = "GMPrefabs/GMCreditsText";
        if (textString.Contains ("Copyright"))
        {
            prefab = "GMPrefabs/GMCopyrightText";
        }
        GMText textComponent = gameObject.AddComponent <GMText>();
        // This instance exists only to supply a font and material and is destroyed at the end.
        GameObject temp = (GameObject) UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab(prefab));
        GMText tempComponent = temp.GetComponent<GMText>();
        textComponent.font = tempComponent.font;
        textComponent.renderer.material = tempComponent.renderer.sharedMaterial;
        textComponent.maxChars = 300;
        // Alpha stays at 1 from Color.white, since only r, g and b are read.
        Color col  = Color.white;
        col.r = float.Parse(node.Attributes.GetNamedItem("r").Value, CultureInfo.InvariantCulture);
        col.g = float.Parse(node.Attributes.GetNamedItem("g").Value, CultureInfo.InvariantCulture);
        col.b = float.Parse(node.Attributes.GetNamedItem("b").Value, CultureInfo.InvariantCulture);
        textComponent.color = col;
        if (textString.Contains ("Copyright"))
        {
            textComponent.anchor = TextAnchor.UpperCenter;
            textComponent.SetText(Language.Get ("LOC_LORVOZA_LEGAL"));

        }
        else
        {
            textComponent.SetText(textString);
        }
        UnityEngine.Object.Destroy (temp);
    }
}
