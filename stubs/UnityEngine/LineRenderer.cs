// Stand-in for UnityEngine's LineRenderer (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A polyline through its points (world space unless useWorldSpace is off); nothing is drawn.</summary>
	public sealed class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[2];

		public bool useWorldSpace = true;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public float startWidth = 1f;
		public float endWidth = 1f;

		public int positionCount { get { return _positions.Length; } }

		public void SetVertexCount(int count)
		{
			Vector3[] positions = new Vector3[count];
			for (int i = 0; i < count && i < _positions.Length; i++) positions[i] = _positions[i];
			_positions = positions;
		}

		public void SetPosition(int index, Vector3 position)
		{
			Vector3[] positions = (Vector3[])_positions.Clone();
			positions[index] = position;
			_positions = positions;
		}

		public Vector3 GetPosition(int index) { return _positions[index]; }

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

		public override Bounds bounds
		{
			get
			{
				if (_positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds(Point(0), Vector3.zero);
				for (int i = 1; i < _positions.Length; i++) b.Encapsulate(Point(i));
				return b;
			}
		}

		private Vector3 Point(int index)
		{
			return useWorldSpace ? _positions[index] : transform.TransformPoint(_positions[index]);
		}
	}
}
