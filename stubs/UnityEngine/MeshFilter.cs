// Stand-in for UnityEngine's MeshFilter (the Unity engine can't be had here).
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Holds the mesh that the object's MeshRenderer shows.</summary>
	public sealed class MeshFilter : Component
	{
		private static readonly ConditionalWeakTable<MeshFilter, Mesh> _ownMeshes = new ConditionalWeakTable<MeshFilter, Mesh>();

		public Mesh sharedMesh { get; set; }

		/// <summary>This filter's own copy of the mesh, made on first use (an empty mesh if there is none).</summary>
		public Mesh mesh
		{
			get
			{
				Mesh own;
				if (sharedMesh != null && _ownMeshes.TryGetValue(this, out own) && ReferenceEquals(own, sharedMesh)) return own;
				own = sharedMesh != null ? new Mesh(sharedMesh) { name = sharedMesh.name + " Instance" } : new Mesh();
				_ownMeshes.AddOrUpdate(this, own);
				sharedMesh = own;
				return own;
			}
			set { sharedMesh = value; }
		}
	}
}
