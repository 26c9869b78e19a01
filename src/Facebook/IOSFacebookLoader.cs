/*
 * Gives the base loader its iOS implementation, obtained through FBComponentFactory.
 */
using UnityEngine;

namespace Facebook {
	public class IOSFacebookLoader : FB.CompiledFacebookLoader {
		protected override IFacebook fb {
			get {
				return FBComponentFactory.GetComponent<IOSFacebook>();
			}
		}
	}
}
