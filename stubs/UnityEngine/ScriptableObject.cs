// Stand-in for UnityEngine's ScriptableObject (the Unity engine can't be had here).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
