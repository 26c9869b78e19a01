// Stand-in for UnityEngine's TouchScreenKeyboard (the Unity engine can't be had here).
namespace UnityEngine
{
	// The on-screen keyboard. Text typed by the host goes into the keyboard opened last while it is
	// active: a newline submits it (done, no longer active), a backspace deletes the last character.
	public sealed class TouchScreenKeyboard
	{
		static TouchScreenKeyboard _open;

		public static bool hideInput { get; set; }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		TouchScreenKeyboard(string text)
		{
			this.text = text ?? "";
			active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			if (_open != null) _open.active = false;
			_open = new TouchScreenKeyboard(text);
			return _open;
		}

		internal static void Type(char c)
		{
			if (_open == null || !_open.active) return;
			if (c == '\n' || c == '\r')
			{
				_open.done = true;
				_open.active = false;
			}
			else if (c == '\b')
			{
				if (_open.text.Length > 0) _open.text = _open.text.Substring(0, _open.text.Length - 1);
			}
			else _open.text += c;
		}

		internal static void Reset()
		{
			_open = null;
			hideInput = false;
		}
	}
}
