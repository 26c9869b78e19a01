// Stand-in for UnityEngine's MeshRenderer (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Shows the mesh of the object's MeshFilter; see Renderer.</summary>
	public class MeshRenderer : Renderer
	{
	}
}
