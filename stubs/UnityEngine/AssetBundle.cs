// Stand-in for UnityEngine's AssetBundle (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	/// <summary>A downloaded bundle; nothing can be downloaded here, so it holds nothing.</summary>
	public sealed class AssetBundle : Object
	{
		internal AssetBundle() { }

		public Object mainAsset { get { return null; } }

		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
