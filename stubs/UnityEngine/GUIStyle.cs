// Stand-in for UnityEngine's GUIStyle (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>How an immediate-mode control would look; kept, not drawn.</summary>
	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public float fixedWidth;
		public float fixedHeight;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public RectOffset overflow = new RectOffset();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			focused = Copy(other.focused);
			border = Copy(other.border);
			margin = Copy(other.margin);
			padding = Copy(other.padding);
			overflow = Copy(other.overflow);
		}

		private static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { textColor = s.textColor, background = s.background }; }
		private static RectOffset Copy(RectOffset o) { return new RectOffset(o.left, o.right, o.top, o.bottom); }

		public static GUIStyle none { get { return new GUIStyle(); } }
	}
}
