// Stand-in for UnityEngine's QueueMode (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
}
