/*
 * Persistent component that downloads an asset bundle of ads, hands its ad component to the
 * manager, and falls back to default ads on failure. It registers itself with the manager in
 * Awake, so a later StartAdDownload can reach it.
 */
using UnityEngine;
using System.Collections;

namespace SelviTo
{
	public class VelrivexAdLoader : MonoBehaviour {

		public string BundleURL = "http://cdn.example/j3oasdl8/velrivexAds.unity3d";
		public string AssetName = "VelrivexAdBundle";
		public int version = 1;

		void Awake() {
			InternalAdDataManager.GetInstance().SetAdLoader(this);
			DontDestroyOnLoad(this);
		}

		public void StartDownload(int newVersion) {
			if(InternalAdDataManager.GetInstance().UsingDefaultAds) {
				Debug.Log("LOADING INTERNAL ADS: "+newVersion);
				version = newVersion;
				// Runs only while default ads are in use, so no further download starts once
				// downloaded ads are active.
				StartCoroutine( DownloadAndCache ());
			}
		}

		IEnumerator DownloadAndCache () {
			while (!Caching.ready)
				yield return null;
			AssetBundle bundle =null;
			// The cached bundle is reused unless the version number differs.
			using(WWW www = WWW.LoadFromCacheOrDownload (BundleURL, version))
			{ 
				yield return www;
				if (www.error != null)
				{
					InternalAdDataManager.GetInstance().UseDefaultAds();
					Debug.Log("WWW download had an error:" + www.error);
					yield return null;
				}
				bundle = www.assetBundle;

				if(bundle == null) {
					Debug.Log("Bundle "+version+" is still NULL!!");
					InternalAdDataManager.GetInstance().UseDefaultAds();
					yield return null;
				}
				else {

					GameObject assetObj = null;
					
					Object bundleObj = bundle.Load(AssetName);
					if(bundleObj != null) {
						assetObj = Instantiate(bundleObj) as GameObject;
					}
					else {
						assetObj = Instantiate(bundle.mainAsset) as GameObject;
					}
						
					if(assetObj != null) {
						// Kept across scene loads because the manager goes on using its component.
						DontDestroyOnLoad(assetObj);
						InternalAdDataComponent adComp = assetObj.GetComponent<InternalAdDataComponent>();
						InternalAdDataManager.GetInstance().SetNewData(adComp);
					}
					// Passing false frees the bundle but keeps the instantiated object.
					bundle.Unload(false);
				}
			}
		}
	}
}
