// Stand-in for UnityEngine's GUISkin (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>The style of the built-in button.</summary>
	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
	}
}
