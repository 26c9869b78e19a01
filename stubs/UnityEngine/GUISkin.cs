// Stand-in for UnityEngine's GUISkin (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>The styles of the built-in controls.</summary>
	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
	}
}
