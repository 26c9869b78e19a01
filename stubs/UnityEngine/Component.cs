// Stand-in for UnityEngine's Component and Behaviour (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _enableCalled, _started, _dying;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return (object)_gameObject == null ? null : _gameObject._transform; } }

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return _gameObject.tag == tag; }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }

		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }

		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

		public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }

		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

		public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }

		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }

		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

		public void BroadcastMessage(string methodName) { _gameObject.BroadcastMessage(methodName); }

		public void BroadcastMessage(string methodName, object parameter) { _gameObject.BroadcastMessage(methodName, parameter); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// Whether messages and ticks reach this component (Behaviour adds its enabled flag).
		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.UpdateState(this);
			}
		}

		internal override bool IsEnabled { get { return _enabled; } }
	}
}
