using UnityEngine;
using FB;
using FB.MiniJSON;

namespace Facebook {
	public class IOSFacebookLoader : CompiledFacebookLoader {
		protected override IFacebook fb {
			get {
				return FBComponentFactory.GetComponent<IOSFacebook>();
			}
		}
	}
}
