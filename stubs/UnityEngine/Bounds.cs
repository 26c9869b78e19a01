// Stand-in for UnityEngine's Bounds (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	/// <summary>An axis-aligned box.</summary>
	public struct Bounds
	{
		private Vector3 _center;
		private Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 extents { get { return _extents; } set { _extents = value; } }
		public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
		public Vector3 min { get { return _center - _extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return _center + _extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			_extents = (max - min) * 0.5f;
			_center = min + _extents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		/// <summary>Slab test; distance is along the ray from its origin (0 when the origin is inside).</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				near = Math.Max(near, t1);
				far = Math.Min(far, t2);
				if (near > far || far < 0f) return false;
			}
			distance = Math.Max(near, 0f);
			return true;
		}

		public override bool Equals(object other) { return other is Bounds && center.Equals(((Bounds)other).center) && extents.Equals(((Bounds)other).extents); }
		public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + _center + ", Extents: " + _extents; }
	}
}
