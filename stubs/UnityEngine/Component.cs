// Stand-in for UnityEngine's Component and Behaviour (the Unity engine can't be had here).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _enableCalled, _started, _dying;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return (object)_gameObject == null ? null : _gameObject._transform; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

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
