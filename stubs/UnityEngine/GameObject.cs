// Stand-in for UnityEngine's GameObject (the Unity engine can't be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _isAsset;     // part of a loaded prefab: not in the scene, gets no messages
		internal bool _suspended;   // in the scene but waiting for its first Awake (scene build, Instantiate)
		internal bool _dontDestroy;
		internal bool _dying;

		/// <summary>
		/// Any string can be assigned to tag in this stub, while Unity's tag is a property that
		/// rejects a tag not defined in its tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			_transform = new Transform();
			Engine.Attach(this, _transform);
		}

		internal bool IsLive { get { return !_isAsset && !_suspended && !_destroyed; } }

		public Transform transform { get { return _transform; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._gameObject._activeSelf) return false;
				return true;
			}
		}

		// Unity 4: reading gives activeInHierarchy, writing is SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlags(this, state);
			Engine.Refresh(this);
		}

		static void SetFlags(GameObject go, bool state)
		{
			go._activeSelf = state;
			foreach (Transform c in go._transform._children) SetFlags(c._gameObject, state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, true); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, false, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, includeInactive, list, false);
			return list.ToArray();
		}

		// Depth first, the object itself first; without includeInactive only active objects count.
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go._components)
			{
				if (!type.IsInstanceOfType(c)) continue;
				list.Add(c);
				if (firstOnly) return;
			}
			foreach (Transform child in go._transform._children.ToArray())
			{
				Collect(child._gameObject, type, includeInactive, list, firstOnly);
				if (firstOnly && list.Count > 0) return;
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, options); }

		// Unity 4 shortcut properties.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// Active scene objects only. "A/B" finds a B whose parent is named A; "/A" a root named A.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects.ToArray())
			{
				if (go._destroyed || go._isAsset || !go.activeInHierarchy) continue;
				Transform t = go._transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t._gameObject.name == parts[i]) { t = t._parent; i--; }
				if (i < 0 && (!rooted || t == null)) return go;
			}
			return null;
		}
	}
}
