// Stand-in for UnityEngine's Collider (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A shape for hit tests, placed by the object's transform. There is no physics.</summary>
	public class Collider : Component
	{
		private bool _enabled = true;

		public bool isTrigger;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		/// <summary>The box of the shape in the object's own space.</summary>
		internal virtual Bounds LocalShape() { return new Bounds(); }

		/// <summary>The ray's first hit in the object's own space; the distance is along the local ray.</summary>
		internal virtual bool LocalRaycast(Ray localRay, out float distance) { return LocalShape().IntersectRay(localRay, out distance); }

		/// <summary>The world-space box around the shape.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalShape();
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return world;
			}
		}

		/// <summary>Casts the ray against this collider only; a hit further than maxDistance misses.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!_enabled || !gameObject.activeInHierarchy) return false;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Ray localRay = new Ray(origin, direction);
			float localDistance;
			if (!LocalRaycast(localRay, out localDistance)) return false;
			Vector3 point = transform.TransformPoint(localRay.GetPoint(localDistance));
			float distance = Vector3.Distance(ray.origin, point);
			if (distance > maxDistance) return false;
			hitInfo.point = point;
			hitInfo.distance = distance;
			hitInfo.normal = -ray.direction;
			hitInfo.collider = this;
			return true;
		}
	}
}
