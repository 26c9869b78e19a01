// Stand-in for UnityEngine's AndroidJavaClass (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A Java class of the stand-in device; see AndroidJavaObject.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
