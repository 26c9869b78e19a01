// Stand-in for UnityEngine's RaycastHit (the Unity engine can't be had here).
namespace UnityEngine
{
	// What a ray hit; the game only asks whether it hit.
	public struct RaycastHit
	{
	}
}
