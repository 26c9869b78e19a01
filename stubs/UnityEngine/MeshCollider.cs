// Stand-in for UnityEngine's MeshCollider (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>
	/// The triangles of its mesh, in the object's own space. With no triangles it takes the box the
	/// object's renderer shows.
	/// </summary>
	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		private bool HasTriangles { get { return sharedMesh != null && sharedMesh.triangles.Length > 0; } }

		internal override Bounds LocalShape()
		{
			if (HasTriangles) return sharedMesh.bounds;
			Renderer r = GetComponent<Renderer>();
			return r != null ? r.localBounds : new Bounds();
		}

		internal override bool LocalRaycast(Ray localRay, out float distance)
		{
			if (HasTriangles) return sharedMesh.Raycast(localRay, out distance);
			return base.LocalRaycast(localRay, out distance);
		}
	}
}
