// Stand-in for UnityEngine's Camera (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Projects between the world and the screen (pixels, origin bottom-left) from its transform,
	/// Screen.width/height and its viewport rect. It draws nothing.
	/// </summary>
	public class Camera : Behaviour
	{
		// Orthographic with a half-height of one world unit: 2 units across the screen's height, as
		// the game's own screen maths (384 pixels a unit at 768 high) expects.
		public bool orthographic = true;
		public float orthographicSize = 1f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public bool isOrthoGraphic
		{
			get { return orthographic; }
			set { orthographic = value; }
		}

		/// <summary>The first enabled camera of an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
				{
					if (c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		/// <summary>The enabled cameras of active objects.</summary>
		public static Camera[] allCameras
		{
			get { return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled); }
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		/// <summary>A viewport point (0..1 across the camera's rect, z = distance) in world space.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = orthographicSize;
			Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographicSize;
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		/// <summary>A ray from the near plane through the screen point, along the camera's view.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(start, transform.rotation * Vector3.forward);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
