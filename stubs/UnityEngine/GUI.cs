// Stand-in for UnityEngine's GUI (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode controls, called from OnGUI. They draw nothing; Button answers Event.current
	/// (GUI coordinates: pixels, origin top-left) as Unity's does.
	/// </summary>
	public static class GUI
	{
		private static GUISkin _skin;

		public static Color color = Color.white;

		public static GUISkin skin
		{
			get
			{
				if (_skin == null) _skin = new GUISkin();
				return _skin;
			}
			set { _skin = value; }
		}

		public static void Label(Rect position, string text) { Shown(position, "label \"" + text + "\""); }
		public static void Label(Rect position, string text, GUIStyle style) { Shown(position, "label \"" + text + "\""); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Shown(position, "texture " + (image != null ? image.name : "")); }

		// What the Repaint pass drew goes to Host.GuiShown, in screen pixels (origin bottom-left).
		static void Shown(Rect r, string what)
		{
			Event e = Event.current;
			if (e == null || e.type != EventType.Repaint) return;
			Host.GuiShown.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "gui [{0:0},{1:0} {2:0}x{3:0}] {4}",
				r.x, Screen.height - r.y - r.height, r.width, r.height, what));
		}

		/// <summary>True once for a mouse button released inside the rect; the event is then used.</summary>
		public static bool Button(Rect position, string text)
		{
			Shown(position, "button \"" + text + "\"");
			Event e = Event.current;
			if (e == null || e.type != EventType.MouseUp || !position.Contains(e.mousePosition)) return false;
			e.Use();
			return true;
		}
	}
}
