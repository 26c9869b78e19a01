// Stand-in for UnityEngine's AssetBundle (the Unity engine can't be had here).
namespace UnityEngine
{
	/// <summary>A downloaded bundle; nothing can be downloaded here, so it holds nothing.</summary>
	public sealed class AssetBundle : Object
	{
		internal AssetBundle() { }

		public Object mainAsset { get { return null; } }

		public Object Load(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
