// Stand-in for UnityEngine's TextAnchor (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
	}
}
