// Stand-in for UnityEngine's AnimationPlayMode (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }
}
