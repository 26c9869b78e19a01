// Stand-in for UnityEngine's LineRenderer (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A polyline through its points; nothing is drawn.</summary>
	public sealed class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }

		public void SetColors(Color start, Color end) { }
	}
}
