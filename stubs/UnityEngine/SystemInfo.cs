// Stand-in for UnityEngine's SystemInfo (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Describes the stand-in device: a fixed Android handset with 1 GB of memory.</summary>
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Android stand-in"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static int systemMemorySize { get { return 1024; } }
	}
}
