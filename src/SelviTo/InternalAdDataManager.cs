/*
 * Singleton that picks a random ad, either from a default list read once from an XML resource or,
 * after a successful download, from a downloaded ad component. The version loader sets Version,
 * and StartAdDownload passes it to the registered ad loader. That loader hands its component to
 * SetNewData, which switches selection over. UseDefaultAds switches back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SelviTo
{
	public class InternalAdDataManager {

		private static InternalAdDataManager SINGLE_INSTANCE = null;
		public static InternalAdDataManager GetInstance() {
			if(SINGLE_INSTANCE == null) {
				SINGLE_INSTANCE = new InternalAdDataManager();
			}
			return SINGLE_INSTANCE;
		}

		IDictionary<int, AdData> adsList;
		List<int> keys;
		InternalAdDataComponent downloadedAd;

		VelrivexAdLoader velrivexAdLoader;
		int pastIDx = -1;

		/// <summary>
		/// Starts true so ads are available before any download, and the ad loader only downloads
		/// while this is true.
		/// </summary>
		bool usingDefaultAds = true;
		int pastDownloadedIdx = -1;
		int version = 1;
		
		public InternalAdDataManager() {
			LoadData();
		}

		public int Version {
			get {
				return version;
			}
			set {
				version = value;
			}
		}

		public void SetAdLoader(VelrivexAdLoader adloader) {
			velrivexAdLoader = adloader;
		}

		public void UseDefaultAds() {
			usingDefaultAds = true;
		}

		public void StartAdDownload() {
			if(velrivexAdLoader != null) {
				velrivexAdLoader.StartDownload(Version);
			}
		}

		public bool UsingDefaultAds {
			get {
				return usingDefaultAds;
			}
			set {
				usingDefaultAds = value;
			}
		}

		void LoadData() {
			if(adsList == null) {
				adsList = new Dictionary<int, AdData>();
			}
			adsList.Clear();
			if(keys==null) {
				keys = new List<int>();
			}
			keys.Clear();

			// Only the first matching node's children are read. Each needs a numeric id, a
			// material and a link attribute, and a repeated id makes Dictionary.Add throw.
			XmlNodeList list = XMLReaderUtils.GetMainNodesUtf8Xml("Marketing/Data/AdData","AdData");
			if(list.Count == 0) {
				Debug.LogError("AdData.xml is empty");
				return;
			}
			for (int i=0; i<list[0].ChildNodes.Count; i++) {
				XmlNode node = list[0].ChildNodes[i];
				int id = int.Parse(node.Attributes.GetNamedItem("id").Value);
				string material = node.Attributes.GetNamedItem("material").Value;
				string link = node.Attributes.GetNamedItem("link").Value;
				AdData adData = new AdData(id, material, link);
				adsList.Add(id, adData);
				// keys mirrors the dictionary in insertion order, so a random index can be turned
				// into an id.
				keys.Add(id);
			}
		}

		public AdData GetRandomAd() {
			if(usingDefaultAds) {
				return GetRandomDefaultData();
			}
			return GetRandomDownloaded();
		}

		AdData GetRandomDownloaded() {
			// Avoids repeating the previous pick: with 3 ads and a past index of 2, drawing 2
			// becomes 3, which wraps to 0.
			int randomIdx = Random.Range(0, downloadedAd.CountAds());
			if(randomIdx == pastDownloadedIdx) {
				randomIdx++;
			}
			if(randomIdx >= downloadedAd.CountAds()) {
				randomIdx = 0;
			}
			pastDownloadedIdx = randomIdx;

			// Downloaded ads carry an empty material name and get their material set directly.
			AdData adData = new AdData(randomIdx, string.Empty, downloadedAd.GetLink(randomIdx));
			adData.Mat = downloadedAd.GetMaterial(randomIdx);
			Debug.Log("Random downloaded AD is: "+randomIdx);
			return adData;
		}

		AdData GetRandomDefaultData() {
			int keyIndex = Random.Range(0, keys.Count);
			if(keyIndex == pastIDx) {
				keyIndex++;
				if(keyIndex >= keys.Count) {
					keyIndex = 0;
				}
			}

			int id = keys[keyIndex];
			
			pastIDx = keyIndex;
			
			if(adsList.ContainsKey(id)) {
				return adsList[id];
			}
			return null;
		}

		public void SetNewData(InternalAdDataComponent downloadedAd) {
			if(downloadedAd == null) {
				return;
			}
			int countAds = downloadedAd.CountAds();
			// A null or empty download is ignored, which leaves the current ads in use.
			if(countAds <= 0) {
				return;
			}
			UsingDefaultAds = false;
			this.downloadedAd = downloadedAd;
		}
	}

}
