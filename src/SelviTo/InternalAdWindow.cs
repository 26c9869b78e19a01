/*
 * Shows a banner ad window that slides in from above and reports a click on its image. The
 * constructor builds the window hidden and inactive. LoadAdData puts a random ad's material on the
 * image, and Show starts the tween. The tween's callbacks move _state from ENTERING to NORMAL, or
 * back to HIDDEN. Clicks count only in NORMAL, and GetLink gives the loaded ad's link.
 */
using UnityEngine;

namespace SelviTo
{
	public class InternalAdWindow : Window {
		private const float width = 420f;
		private const float height = 160f;

		private Rect imageRect;

		private AdData currentAd;

		public delegate void InternalAdHitEvent();
		public InternalAdHitEvent _addHitEvent;

		/**
		 * Constructor
		 */
		public InternalAdWindow() {
			// Load prefabs from resources
			_gameObject = (GameObject) GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("Marketing/Prefabs/mainmenuAd"));
			_gameObject.name = "InternalAdvertisement";

			GameObject image = _gameObject.transform.FindChild("image").gameObject;
			Vector2 pos = ScreenUtils.WorldToScreen(image.transform.position);
			// Centred on the image's screen position (210 and 80 are half of width and height) and
			// computed once, so the rect does not follow the image if it moves later.
			imageRect = new Rect(pos.x - 210, pos.y - 80, width, height);

			GMTween tween = _gameObject.GetComponent<GMTween>();
			tween.SetupFromAbove(1f);
			tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
			tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);

			_state = WindowState.HIDDEN;
			_uiType = UI_Type.INTERNAL_ADS;
			_gameObject.SetActive(false);

			currentAd = null;
		}

		public override bool MouseDown(float x, float y) {
			// Only process if window is visible
			if (_state != WindowState.NORMAL)
				return false;

			// Raises the hit event before Hide, and the method returns false whether or not the
			// image was hit.
			if (x >= imageRect.xMin && x <= imageRect.xMax && y >= imageRect.yMin && y <= imageRect.yMax) {
				// Let the manager know to handle its business
				if (_addHitEvent != null) _addHitEvent();

				Hide();
			}

			return false;
		}

		public override bool MouseUp(float x, float y) {
			return false;
		}

		public override void MouseMove(float x, float y) {
		}

		public override void AssignButtonFunctions() {
		}

		/**
		 * Play animation
		 */
		public override void Show() {
			_gameObject.GetComponent<GMTween>().Show();
			_state = WindowState.ENTERING;
		}

		public void Shown() {
			_state = WindowState.NORMAL;
		}

		public void Hidden() {
			_state = WindowState.HIDDEN;
		}

		// Destroy from memory
		public override void Destroy() {
			GameObject.Destroy(_gameObject);
		}

		public bool LoadAdData() {
			currentAd = InternalAdDataManager.GetInstance().GetRandomAd();

			if (currentAd != null) {
				Transform image = _gameObject.transform.FindChild("image");
				MeshRenderer mr = image.GetComponent<MeshRenderer>();
				// An ad with no preloaded material falls back to loading one from Resources by its
				// material name.
				if (currentAd.Mat == null) {
					Debug.Log("AD MATERIAL IS NULL - id: " + currentAd.ID);
					mr.material = Resources.Load("Marketing/BannerMaterials/" + currentAd.MaterialName) as Material;
				}
				else {
					Debug.Log("Using ad material: " + currentAd.Mat.name);
					mr.material = currentAd.Mat;
				}
				return true;
			}

			return false;
		}

		public string GetLink() {
			if (currentAd != null)
				return currentAd.Link;

			// With no ad loaded the link is an empty string.
			return string.Empty;
		}
	}	
}
