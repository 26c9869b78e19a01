/*
 * Holds serialized ad materials and links paired by array index, and exposes only as many pairs as
 * both arrays cover.
 */
using UnityEngine;

public class InternalAdDataComponent : MonoBehaviour {

	[SerializeField]
	Material[] adsMaterials;

	[SerializeField]
	string[] adsLinks;

	[SerializeField]
	int version;

	public int Version {
		get {
			return version;
		}
	}

	public int CountAds() {
		// The shorter array wins, so 3 materials and 5 links give 3 ads.
		int countMat = adsMaterials.Length;
		int countLinks = adsLinks.Length;
		if(countMat < countLinks) {
			return countMat;
		}
		return countLinks;
	}

	public Material GetMaterial(int materialIndex) {
		if(materialIndex < CountAds()) {
			return adsMaterials[materialIndex];
		}
		return null;
	}

	public string GetLink(int linkIndex) {
		if(linkIndex < CountAds()) {
			return adsLinks[linkIndex];
		}
		return null;
	}
}
