// Stand-in for UnityEngine's RuntimePlatform (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11,
		NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15,
	}
}
