// Stand-in for UnityEngine's Texture2D (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A texture of a given size; nothing is drawn.</summary>
	public class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
