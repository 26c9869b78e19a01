/*
 * Plain record for one ad: an id, a material name or a loaded material, and a click link.
 */
using UnityEngine;

namespace SelviTo
{
	public class AdData {
		int id;
		string materialName;
		string link;
		Material mat;

		public AdData(int id, string materialname, string link) {
			this.id = id;
			this.materialName = materialname;
			// Every link, default or downloaded, gets the fixed suffix '&hl=en' appended.
			this.link = link + "&hl=en";
			this.mat = null;
		}

		public int ID {
			get {
				return id;
			}
		}

		public string MaterialName {
			get {
				return materialName;
			}
		}

		public Material Mat {
			get {
				return mat;
			}
			set {
				mat = value;
			}
		}

		public string Link {
			get {
				return link;
			}
		}
	}
}
