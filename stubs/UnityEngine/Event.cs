// Stand-in for UnityEngine's Event and EventType (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Used = 12
	}

	// The GUI event being handled in OnGUI. mousePosition is in GUI coordinates (origin top-left).
	public sealed class Event
	{
		public EventType type { get; set; }
		public Vector2 mousePosition { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

		public bool isMouse
		{
			get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; }
		}

		public static Event current { get; set; }

		public void Use() { type = EventType.Used; }
	}
}
