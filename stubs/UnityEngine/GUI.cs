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

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }

		/// <summary>True once for a mouse button released inside the rect; the event is then used.</summary>
		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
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
