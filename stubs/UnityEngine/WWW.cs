// Stand-in for UnityEngine's WWW (the Unity engine can't be had here).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A request that is done as soon as it is made. There is no network: an http(s) address ends
	/// with an error and no data, so the game's fallbacks run. A file:// address reads the local file.
	/// </summary>
	public class WWW : IDisposable, IYieldWait
	{
		private readonly byte[] _bytes = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				error = "Malformed URL: " + url;
			}
			else if (uri.IsFile)
			{
				if (File.Exists(uri.LocalPath)) _bytes = File.ReadAllBytes(uri.LocalPath);
				else error = "Couldn't open file " + uri.LocalPath;
			}
			else if (uri.Scheme == "http" || uri.Scheme == "https")
			{
				error = "Couldn't resolve host '" + uri.Host + "' (no network)";
			}
			else
			{
				error = "Unsupported URL: " + url;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public byte[] bytes { get { return (byte[])_bytes.Clone(); } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }

		/// <summary>There are no bundles to load.</summary>
		public AssetBundle assetBundle { get { return null; } }

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(8, 8);
				texture.LoadImage(_bytes);
				return texture;
			}
		}

		bool IYieldWait.KeepWaiting { get { return !isDone; } }

		public void Dispose() { }
	}
}
