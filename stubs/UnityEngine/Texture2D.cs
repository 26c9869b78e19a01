// Stand-in for UnityEngine's Texture2D (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A texture with pixels kept in memory.</summary>
	public class Texture2D : Texture
	{
		private Color[] _pixels;

		internal Texture2D() { }

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
			return true;
		}

		private Color[] Pixels
		{
			get
			{
				if (_pixels == null || _pixels.Length != width * height) _pixels = new Color[width * height];
				return _pixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return Pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			Pixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			Color[] pixels = Pixels;
			for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i];
		}

		public void Apply() { }

		/// <summary>Takes the size from PNG data; the pixels are not decoded. Other data gives false.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
			{
				return false;
			}
			Resize(ReadInt(data, 16), ReadInt(data, 20));
			return true;
		}

		private static int ReadInt(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}
