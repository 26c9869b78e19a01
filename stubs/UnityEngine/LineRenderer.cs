// Stand-in for UnityEngine's LineRenderer (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A polyline through its points; nothing is drawn.</summary>
	public sealed class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[2];

		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public float startWidth = 1f;
		public float endWidth = 1f;

		public void SetPosition(int index, Vector3 position)
		{
			Vector3[] positions = (Vector3[])_positions.Clone();
			positions[index] = position;
			_positions = positions;
		}

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
}
