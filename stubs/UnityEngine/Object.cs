// Stand-in for UnityEngine's Object (the Unity engine can't be had here).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.
	public class Object
	{
		static int _lastId;
		internal int _instanceId = ++_lastId;
		internal bool _destroyed;
		string _name = "";

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && (object)c._gameObject != null) return c._gameObject.name;
				return _name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c._gameObject != null) c._gameObject.name = value;
				else _name = value;
			}
		}

		public override int GetHashCode() { return _instanceId; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null) return false;
			return this == o;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy._instanceId = ++_lastId;
			copy._destroyed = false;
			return copy;
		}

		// For objects made without running a constructor.
		internal void InitUninitialized() { _instanceId = ++_lastId; _name = ""; }

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

		public static void DestroyObject(Object obj) { Engine.QueueDestroy(obj, 0f); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj, false); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target)._gameObject;
			// Unity honours DontDestroyOnLoad only for root objects and warns for a child; this
			// stub flags any GameObject, root or not.
			if ((object)go != null) go._dontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}
	}
}
