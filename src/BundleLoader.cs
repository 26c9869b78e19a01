/*
 * On start, fetches an asset bundle from Unity's cache or the network, instantiates either its
 * main asset or the asset named by AssetName, then unloads the bundle while keeping the instance.
 */
using System.Collections;
using UnityEngine;


public class BundleLoader : MonoBehaviour
{
	public string BundleURL = "http://assets.example/marketing/cubebundle.unity3d";
	public string AssetName = string.Empty;
	public int version = 1;

	void Start ()
	{
		StartCoroutine (DownloadAndCache ());
	}
	
	IEnumerator DownloadAndCache ()
	{
		while (!Caching.ready)
			yield return null;
		
		// A cached copy is reused only while version matches the cached one, so raising version
		// forces a fresh download.
		using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))
		{
			yield return www;

			if (www.error != null)
				Debug.LogError("WWW download had an error:" + www.error);

			AssetBundle bundle = www.assetBundle;
			
			if (bundle == null)
			{
				Debug.Log("Bundle is NULL!!");
				yield break;
			} 
			
			if (AssetName == string.Empty)
			{
				Instantiate (bundle.mainAsset);
			} 
			else
			{
				Instantiate (bundle.Load(AssetName));
			}
			bundle.Unload (false);
		}
	}
}
