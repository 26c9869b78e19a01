// Stand-in for UnityEngine's Input (the Unity engine can't be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Fed by the host's scripted input. Queued actions are applied at the start of a frame; an action that
	// would clash with one already applied in that frame (the same button or key twice, a move after a
	// click) waits for the next frame, so a press is always seen as down in one frame and up in a later one.
	public sealed class Input
	{
		internal enum Kind { Move, Down, Up, Press, Char }

		internal struct Action
		{
			public Kind kind;
			public float x, y;
			public int button;
			public KeyCode key;
			public char ch;
		}

		static readonly List<Action> _queue = new List<Action>();
		static Vector3 _mouse = new Vector3(0f, 0f, 0f);
		static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
		static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
		static readonly List<KeyCode> _releaseNext = new List<KeyCode>();

		public static Vector3 mousePosition { get { return _mouse; } }

		public static bool GetMouseButtonDown(int button) { return Valid(button) && _down[button]; }
		public static bool GetMouseButtonUp(int button) { return Valid(button) && _up[button]; }

		static bool Valid(int button) { return button >= 0 && button < 3; }

		public static bool GetKey(KeyCode key) { return _keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }

		public static bool GetButtonDown(string buttonName) { return Button(buttonName, _down, _keysDown); }
		public static bool GetButtonUp(string buttonName) { return Button(buttonName, _up, _keysUp); }

		// The default input axes: Fire1..3 are the mouse buttons; Jump, Submit and Cancel are keys.
		static bool Button(string name, bool[] mouse, HashSet<KeyCode> keys)
		{
			switch (name)
			{
				case "Fire1": return mouse[0];
				case "Fire2": return mouse[1];
				case "Fire3": return mouse[2];
				case "Jump": return keys.Contains(KeyCode.Space);
				case "Submit": return keys.Contains(KeyCode.Return);
				case "Cancel": return keys.Contains(KeyCode.Escape);
			}
			throw new ArgumentException("Input Button " + name + " is not setup.");
		}

		internal static void Enqueue(Action a) { _queue.Add(a); }

		// Applies the queued actions for this frame and returns the GUI events they make, in order.
		internal static List<Event> BeginFrame()
		{
			List<Event> events = new List<Event>();
			Array.Clear(_down, 0, 3);
			Array.Clear(_up, 0, 3);
			_keysDown.Clear();
			_keysUp.Clear();
			foreach (KeyCode k in _releaseNext)
			{
				_keysHeld.Remove(k);
				_keysUp.Add(k);
				events.Add(KeyEvent(EventType.KeyUp, k, '\0'));
			}
			_releaseNext.Clear();
			bool mouseUsed = false;
			while (_queue.Count > 0)
			{
				Action a = _queue[0];
				switch (a.kind)
				{
					case Kind.Move:
						if (mouseUsed) return events;
						_mouse = new Vector3(a.x, a.y, 0f);
						break;
					case Kind.Down:
					case Kind.Up:
						if (!Valid(a.button)) break;
						if (_down[a.button] || _up[a.button]) return events;
						bool down = a.kind == Kind.Down;
						(down ? _down : _up)[a.button] = true;
						_held[a.button] = down;
						mouseUsed = true;
						Event m = MakeEvent(down ? EventType.MouseDown : EventType.MouseUp);
						events.Add(m);
						break;
					case Kind.Press:
						if (_keysDown.Contains(a.key) || _keysUp.Contains(a.key)) return events;
						_keysDown.Add(a.key);
						_keysHeld.Add(a.key);
						_releaseNext.Add(a.key);
						// Return is the Done key of an open on-screen keyboard.
						if (a.key == KeyCode.Return) TouchScreenKeyboard.Type('\n');
						events.Add(KeyEvent(EventType.KeyDown, a.key, '\0'));
						break;
					case Kind.Char:
						TouchScreenKeyboard.Type(a.ch);
						events.Add(KeyEvent(EventType.KeyDown, CharKey(a.ch), a.ch));
						break;
				}
				_queue.RemoveAt(0);
			}
			return events;
		}

		internal static Event MakeEvent(EventType type)
		{
			Event e = new Event();
			e.type = type;
			e.mousePosition = new Vector2(_mouse.x, Screen.height - _mouse.y);
			return e;
		}

		static Event KeyEvent(EventType type, KeyCode key, char ch)
		{
			Event e = MakeEvent(type);
			e.keyCode = key;
			e.character = ch;
			return e;
		}

		static KeyCode CharKey(char c)
		{
			KeyCode k;
			if (c == '\n' || c == '\r') return KeyCode.Return;
			if (c == '\b') return KeyCode.Backspace;
			if (c == ' ') return KeyCode.Space;
			if (c >= '0' && c <= '9' && Enum.TryParse("Alpha" + c, out k)) return k;
			if (char.IsLetter(c) && c < 128 && Enum.TryParse(char.ToUpperInvariant(c).ToString(), out k)) return k;
			return KeyCode.None;
		}

		internal static void Reset()
		{
			_queue.Clear();
			_mouse = new Vector3(0f, 0f, 0f);
			Array.Clear(_held, 0, 3);
			Array.Clear(_down, 0, 3);
			Array.Clear(_up, 0, 3);
			_keysHeld.Clear();
			_keysDown.Clear();
			_keysUp.Clear();
			_releaseNext.Clear();
		}
	}
}
