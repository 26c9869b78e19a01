// Stand-in for UnityEngine's GUIStyleState (the Unity engine can't be had here).
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}
}
