// Stand-in for UnityEngine's Texture (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>An image known by its name and size; nothing is drawn.</summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
