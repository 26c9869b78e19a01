// Stand-in for UnityEngine's FontStyle (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
