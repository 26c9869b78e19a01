// Stand-in for UnityEngine's Mesh (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Vertex data kept in memory; the bounds follow the vertices.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private Vector3[] _normals = new Vector3[0];
		private Vector2[] _uv = new Vector2[0];
		private Color[] _colors = new Color[0];
		private int[] _triangles = new int[0];

		public Mesh() { name = string.Empty; }

		internal Mesh(Mesh source)
		{
			name = source.name;
			_vertices = source.vertices;
			_normals = source.normals;
			_uv = source.uv;
			_colors = source.colors;
			_triangles = source.triangles;
			bounds = source.bounds;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
		}

		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = value != null ? (int[])value.Clone() : new int[0]; } }
		public int vertexCount { get { return _vertices.Length; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_uv = new Vector2[0];
			_colors = new Color[0];
			_triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Each vertex gets the mean of the faces it belongs to.</summary>
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3)
			{
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				Vector3 n = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				sums[a] += n; sums[b] += n; sums[c] += n;
			}
			for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
			_normals = sums;
		}

		/// <summary>Ray and triangle test in the mesh's own space (Moller-Trumbore).</summary>
		internal bool Raycast(Ray ray, out float distance)
		{
			distance = float.PositiveInfinity;
			for (int i = 0; i + 2 < _triangles.Length; i += 3)
			{
				Vector3 a = _vertices[_triangles[i]], b = _vertices[_triangles[i + 1]], c = _vertices[_triangles[i + 2]];
				Vector3 e1 = b - a, e2 = c - a;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1E-12f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(ray.direction, q) / det;
				if (v < 0f || u + v > 1f) continue;
				float t = Vector3.Dot(e2, q) / det;
				if (t >= 0f && t < distance) distance = t;
			}
			return !float.IsPositiveInfinity(distance);
		}
	}
}
