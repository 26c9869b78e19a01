// Stand-in for UnityEngine's Shader (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A material's shader; nothing is drawn.</summary>
	public sealed class Shader : Object
	{
	}
}
