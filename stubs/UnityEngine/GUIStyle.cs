// Stand-in for UnityEngine's GUIStyle (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>How an immediate-mode control would look; kept, not drawn.</summary>
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset overflow = new RectOffset();
	}
}
