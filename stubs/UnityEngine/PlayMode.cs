// Stand-in for UnityEngine's PlayMode (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
