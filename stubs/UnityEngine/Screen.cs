// Stand-in for UnityEngine's Screen and Resolution (the Unity engine can't be had here).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	// 1024x768 unless the host sets another size.
	public sealed class Screen
	{
		internal static int _width = 1024, _height = 768;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;

		public static Resolution currentResolution
		{
			get { Resolution r = new Resolution(); r.width = _width; r.height = _height; return r; }
		}

		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }

		/// <summary>
		/// Applies the size at once here, unlike Unity, which switches when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			_width = width;
			_height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset(int width, int height)
		{
			_width = width;
			_height = height;
			fullScreen = true;
			showCursor = true;
		}
	}
}
