// Stand-in for UnityEngine's Collider (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A shape for hit tests, placed by the object's transform. There is no physics.</summary>
	public class Collider : Component
	{
		/// <summary>The box of the shape in the object's own space.</summary>
		internal virtual Bounds LocalShape() { return new Bounds(); }

		/// <summary>Casts the ray against this collider only; a hit further than maxDistance misses.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!gameObject.activeInHierarchy) return false;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Ray localRay = new Ray(origin, direction);
			float localDistance;
			if (!LocalShape().IntersectRay(localRay, out localDistance)) return false;
			Vector3 point = transform.TransformPoint(localRay.GetPoint(localDistance));
			return Vector3.Distance(ray.origin, point) <= maxDistance;
		}
	}
}
