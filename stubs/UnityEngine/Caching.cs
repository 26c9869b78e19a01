// Stand-in for UnityEngine's Caching (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>The download cache: always ready and always empty, as nothing downloads here.</summary>
	public static class Caching
	{
		public static bool ready { get { return true; } }
	}
}
