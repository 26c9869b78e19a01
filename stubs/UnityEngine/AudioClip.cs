// Stand-in for UnityEngine's AudioClip (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A sound known by name and length; a placeholder clip is 0 seconds long.</summary>
	public sealed class AudioClip : Object
	{
		internal AudioClip() { name = string.Empty; }

		public float length { get; internal set; }
	}
}
