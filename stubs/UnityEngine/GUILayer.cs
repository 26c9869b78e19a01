// Stand-in for UnityEngine's GUILayer (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>Lets a camera draw GUI elements; there is nothing to draw here.</summary>
	public sealed class GUILayer : Behaviour
	{
	}
}
