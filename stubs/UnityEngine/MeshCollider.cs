// Stand-in for UnityEngine's MeshCollider (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>The box the object's renderer shows (a sprite's quad), in the object's own space.</summary>
	public sealed class MeshCollider : Collider
	{
		internal override Bounds LocalShape()
		{
			Renderer r = GetComponent<Renderer>();
			return r != null ? r.localBounds : new Bounds();
		}
	}
}
