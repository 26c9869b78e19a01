// Stand-in for UnityEngine's Gizmos (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Editor-only drawing aids; the player has no scene view, so they draw nothing.</summary>
	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
