/*
 * Holds a TextAsset assigned in the Inspector; no code here reads it.
 */
using UnityEngine;

public class SceneXmlLoader : MonoBehaviour {

    public TextAsset sceneXml;
}
