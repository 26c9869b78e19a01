// Stand-in for UnityEngine's GUI (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode controls, called from OnGUI. They draw nothing; Button and TextField answer
	/// Event.current (GUI coordinates: pixels, origin top-left) as Unity's do.
	/// </summary>
	public static class GUI
	{
		private static GUISkin _skin;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;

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
		public static void Label(Rect position, Texture image) { Shown(position, "texture " + (image != null ? image.name : "")); }
		public static void Box(Rect position, string text) { Shown(position, "box \"" + text + "\""); }
		public static void Box(Rect position, string text, GUIStyle style) { Shown(position, "box \"" + text + "\""); }
		public static void DrawTexture(Rect position, Texture image) { Shown(position, "texture " + (image != null ? image.name : "")); }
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
		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Shown(position, "button \"" + text + "\"");
			Event e = Event.current;
			if (!enabled || e == null || e.type != EventType.MouseUp || !position.Contains(e.mousePosition)) return false;
			e.Use();
			return true;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }

		/// <summary>Takes the typed character or Backspace of a key-down event and uses the event.</summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			Event e = Event.current;
			text = text ?? string.Empty;
			if (!enabled || e == null || e.type != EventType.KeyDown) return text;
			if (e.keyCode == KeyCode.Backspace)
			{
				if (text.Length > 0) text = text.Substring(0, text.Length - 1);
				e.Use();
			}
			else if (e.character != '\0' && !char.IsControl(e.character))
			{
				if (maxLength < 0 || text.Length < maxLength) text += e.character;
				e.Use();
			}
			return text;
		}
	}
}
