// Stand-in for UnityEngine's WWW (the Unity engine can't be had here).
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A request that is done as soon as it is made. There is no network: an http(s) address ends
	/// with an error, so the game's fallbacks run; a file:// address ends with one only if the file
	/// is missing.
	/// </summary>
	public class WWW : IDisposable, IYieldWait
	{
		public WWW(string url)
		{
			Uri uri;
			if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				error = "Malformed URL: " + url;
			}
			else if (uri.IsFile)
			{
				if (!File.Exists(uri.LocalPath)) error = "Couldn't open file " + uri.LocalPath;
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

		public string error { get; private set; }

		/// <summary>There are no bundles to load.</summary>
		public AssetBundle assetBundle { get { return null; } }

		bool IYieldWait.KeepWaiting { get { return false; } }

		public void Dispose() { }
	}
}
