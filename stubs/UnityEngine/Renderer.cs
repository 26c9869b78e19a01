// Stand-in for UnityEngine's Renderer (the Unity engine can't be had here).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Plugins")]

namespace UnityEngine
{
	/// <summary>
	/// What an object shows: its materials and its bounds. Nothing is drawn; the bounds are real, from
	/// a local box that the sprite code sets (or the mesh's bounds) through the object's transform.
	/// </summary>
	public class Renderer : Component
	{
		// The material each renderer made for itself by reading "material"; a copy of the object
		// starts without one, as in Unity.
		private static readonly ConditionalWeakTable<Renderer, Material> _ownMaterials = new ConditionalWeakTable<Renderer, Material>();

		private bool _enabled = true;
		private Material[] _sharedMaterials = new Material[0];
		private bool _hasLocalBounds;
		private Bounds _localBounds;

		public bool castShadows = true;
		public bool receiveShadows = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		/// <summary>The box the object shows, in its own space; set by the sprite and text code.</summary>
		internal Bounds localBounds
		{
			get { return _hasLocalBounds ? _localBounds : MeshBounds(); }
			set { _localBounds = value; _hasLocalBounds = true; }
		}

		internal virtual Bounds MeshBounds()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			return mesh != null ? mesh.bounds : new Bounds();
		}

		/// <summary>The world-space box around the local bounds.</summary>
		public virtual Bounds bounds
		{
			get
			{
				Bounds local = localBounds;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return world;
			}
		}

		public Material sharedMaterial
		{
			get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
			set
			{
				Material[] materials = _sharedMaterials.Length > 0 ? (Material[])_sharedMaterials.Clone() : new Material[1];
				materials[0] = value;
				_sharedMaterials = materials;
			}
		}

		/// <summary>
		/// This renderer's own copy of its first material, made on first use so that changes show on
		/// this object only. With no material at all a blank one is made.
		/// </summary>
		public Material material
		{
			get
			{
				Material own;
				Material shared = sharedMaterial;
				if (shared != null && _ownMaterials.TryGetValue(this, out own) && ReferenceEquals(own, shared)) return own;
				own = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null);
				_ownMaterials.AddOrUpdate(this, own);
				sharedMaterial = own;
				return own;
			}
			set { sharedMaterial = value; }
		}
	}
}
