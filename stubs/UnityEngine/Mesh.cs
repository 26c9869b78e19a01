// Stand-in for UnityEngine's Mesh (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Vertex data kept in memory; the bounds follow the vertices.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private Vector2[] _uv = new Vector2[0];
		private Color[] _colors = new Color[0];
		private int[] _triangles = new int[0];

		public Mesh() { name = string.Empty; }

		internal Mesh(Mesh source)
		{
			name = source.name;
			_vertices = source.vertices;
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

		/// <summary>
		/// Unity refuses a uv, colors or triangles array that does not fit the vertex count, or a
		/// triangle index past it; these setters store any array as given.
		/// </summary>
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = value != null ? (int[])value.Clone() : new int[0]; } }
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			bounds = b;
		}
	}
}
