/*
 * On start, fetches a small uncached bundle whose version-checker component gives the ad version.
 * It stores that version in the manager, then asks the manager to start the ad download with it.
 */
using UnityEngine;
using System.Collections;

namespace SelviTo
{
	public class VelrivexAdVersionLoader : MonoBehaviour {

		[SerializeField]
		public string BundleURL = "http://cdn.example/j3oasdl8/velrivexAdVersionChecker.unity3d";
		[SerializeField]
		public string AssetName = "VelrivexAdVersionChecker";

		// Use this for initialization
		IEnumerator Start () {
			Debug.Log("Starting VelrivexAdVersionLoader");
			using(WWW www = new WWW (BundleURL))
			{ 
				yield return www;
				if (www.error != null)
				{
					Debug.Log("WWW download had an error:" + www.error);
					InternalAdDataManager.GetInstance().UseDefaultAds();
					yield return null;
				}
				AssetBundle bundle = www.assetBundle;

				if(bundle == null) {
					Debug.Log("Bundle "+BundleURL+" is still NULL!!");
					InternalAdDataManager.GetInstance().UseDefaultAds();
					yield return null;
				}
				else {
					
					GameObject assetObj = null;
					
					// An empty AssetName skips the named lookup and goes straight to the bundle's
					// main asset.
					if(AssetName != string.Empty) {
						assetObj = Instantiate(bundle.Load(AssetName)) as GameObject;
					}
					if(assetObj == null) {
						assetObj = Instantiate(bundle.mainAsset) as GameObject;
					}
					if(assetObj == null) {
						Debug.Log("assetObj "+BundleURL+" is still NULL!!");
						bundle.Unload(false);
						yield break;
					}

					VelrivexAdVersionChecker vChecker = assetObj.GetComponent<VelrivexAdVersionChecker>();
					if(vChecker != null)
					{
						// Without the checker component, the manager keeps its current Version,
						// which starts at 1.
						InternalAdDataManager.GetInstance().Version = vChecker.version;
					}

					bundle.Unload(false);
					// Does nothing unless the ad loader has already registered itself in its
					// Awake.
					InternalAdDataManager.GetInstance().StartAdDownload();
				}
			}
		}
	}

}
