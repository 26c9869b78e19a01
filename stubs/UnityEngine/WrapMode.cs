// Stand-in for UnityEngine's WrapMode (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
