// Stand-in for UnityEngine's AudioListener (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>The ears of the scene; no sound is made here.</summary>
	public sealed class AudioListener : Behaviour
	{
	}
}
