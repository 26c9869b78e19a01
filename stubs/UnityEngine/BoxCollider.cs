// Stand-in for UnityEngine's BoxCollider (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A box given by its centre and size in the object's own space.</summary>
	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalShape() { return new Bounds(center, size); }
	}
}
