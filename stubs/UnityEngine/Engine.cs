// Stand-in for the Unity player's object registry, message dispatch and frame loop (the Unity engine can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
		internal static readonly List<Component> Live = new List<Component>();
		static readonly List<Component> _startQueue = new List<Component>();
		static readonly List<GameObject> _pending = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static int _deferDepth, _assetDepth;
		internal static string PendingLevel;
		internal static string PersistentDataPath = "";
		internal static bool Paused;

		// ---- creation ----

		internal static void Register(GameObject go)
		{
			if (_assetDepth > 0) { go._isAsset = true; return; }
			SceneObjects.Add(go);
			if (_deferDepth > 0) { go._suspended = true; _pending.Add(go); }
		}

		internal static void Attach(GameObject go, Component c)
		{
			c._gameObject = go;
			go._components.Add(c);
			if (!go._isAsset) Live.Add(c);
		}

		internal static Component AddComponent(GameObject go, Type type, bool required)
		{
			if (type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type.Name + "' can't be added to '" + go.name + "'");
				return null;
			}
			if (required) AddRequired(go, type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			UpdateState(c);
			return c;
		}

		// [RequireComponent(typeof(X))] on the class or a base: adds each X that is missing.
		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				if (a.GetType().Name != "RequireComponent") continue;
				List<Type> needed = new List<Type>();
				foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(Type) && f.GetValue(a) != null) needed.Add((Type)f.GetValue(a));
				foreach (Type t in needed)
					if (go.GetComponent(t) == null) AddComponent(go, t, true);
			}
		}

		internal static void BeginAsset() { _assetDepth++; }
		internal static void EndAsset() { _assetDepth--; }

		// Objects created between BeginDefer and the outermost EndDefer get their Awake/OnEnable at that end.
		internal static void BeginDefer() { _deferDepth++; }

		internal static void EndDefer()
		{
			if (--_deferDepth > 0) return;
			Activate(TakePending());
		}

		static List<GameObject> TakePending()
		{
			List<GameObject> list = new List<GameObject>(_pending);
			_pending.Clear();
			return list;
		}

		static void Activate(List<GameObject> list)
		{
			foreach (GameObject go in list) go._suspended = false;
			foreach (GameObject go in list)
				foreach (Component c in go._components.ToArray()) UpdateState(c);
		}

		// ---- active state and the life-cycle messages ----

		internal static void Refresh(GameObject go)
		{
			if (!go.IsLive) return;
			foreach (Component c in go._components.ToArray()) UpdateState(c);
			foreach (Transform child in go._transform._children.ToArray()) Refresh(child._gameObject);
		}

		internal static void UpdateState(Component c)
		{
			GameObject go = c._gameObject;
			if (c._destroyed || c._dying || (object)go == null || !go.IsLive) return;
			bool active = go.activeInHierarchy;
			if (active && !c._awoken)
			{
				c._awoken = true;
				_startQueue.Add(c);
				Send(c, "Awake");
				active = !c._destroyed && go.activeInHierarchy;
			}
			bool on = active && c.IsEnabled;
			if (on && !c._enableCalled) { c._enableCalled = true; Send(c, "OnEnable"); }
			else if (!on && c._enableCalled) { c._enableCalled = false; Send(c, "OnDisable"); }
			if (!active && c is MonoBehaviour) Coroutine.Stop((MonoBehaviour)c, x => true);
		}

		static bool Running(Component c)
		{
			return !c._destroyed && c._started && c.IsEnabled && c._gameObject.IsLive && c._gameObject.activeInHierarchy;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name with that many parameters, public or not.
		internal static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (_messages.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
			_messages[key] = found;
			return found;
		}

		// For SendMessage: a one-parameter method that can take the value, else a parameterless one.
		internal static MethodInfo FindReceiver(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && value != null && Accepts(p[0].ParameterType, value)) return m;
					if (p.Length == 1 && value == null && !p[0].ParameterType.IsValueType) none = none ?? m;
					if (p.Length == 0) none = m;
				}
				if (none != null) return none;
			}
			return null;
		}

		static bool Accepts(Type p, object value)
		{
			if (p.IsInstanceOfType(value)) return true;
			if (value is AnimationEvent) return true;
			return value is IConvertible && (p.IsPrimitive || p == typeof(string));
		}

		internal static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0) return null;
			Type t = p[0].ParameterType;
			if (value == null || t.IsInstanceOfType(value)) return new object[] { value };
			if (value is AnimationEvent) return new object[] { ((AnimationEvent)value).ArgumentFor(t) };
			return new object[] { Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture) };
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				ReportException(e);
				return null;
			}
		}

		// Unity logs an exception thrown by a script and goes on with the frame.
		internal static void ReportException(Exception e)
		{
			// Here the exception is printed twice: one flattened line through Debug.LogException
			// on standard output, and the full exception text with its stack trace on standard
			// error. Unity writes it to its log once.
			Debug.LogException(e);
			Console.Error.WriteLine(e);
		}

		internal static object Send(Component c, string name)
		{
			MethodInfo m = FindMessage(c.GetType(), name, 0);
			return m == null ? null : Call(c, m, null);
		}

		internal static void Send(Component c, string name, object arg)
		{
			MethodInfo m = FindMessage(c.GetType(), name, 1);
			if (m != null) Call(c, m, new object[] { arg });
		}

		internal static bool SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			if (go.IsLive && go.activeInHierarchy)
			{
				foreach (Component c in go._components.ToArray())
				{
					if (c._destroyed) continue;
					MethodInfo m = FindReceiver(c.GetType(), name, value);
					if (m == null) continue;
					found = true;
					Call(c, m, Args(m, value));
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return found;
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null) return;
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : -1f));
		}

		static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, float>> due = _destroyQueue.FindAll(p => p.Value <= Time.time);
			_destroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key, false);
		}

		internal static void DestroyNow(Object obj, bool allowAssets)
		{
			if ((object)obj == null || obj._destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if ((object)comp != null) go = null;
			GameObject owner = (object)comp != null ? comp._gameObject : go;
			if ((object)owner != null && owner._isAsset && !allowAssets)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if ((object)go != null) DestroyGameObject(go);
			else if ((object)comp != null) DestroyComponent(comp);
			else obj._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c._dying) return;
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			c._dying = true;
			if (c._enableCalled) { c._enableCalled = false; Send(c, "OnDisable"); }
			if (c._awoken) Send(c, "OnDestroy");
			if (c is MonoBehaviour) Coroutine.Stop((MonoBehaviour)c, x => true);
			c._destroyed = true;
			if ((object)c._gameObject != null) c._gameObject._components.Remove(c);
		}

		static void DestroyGameObject(GameObject root)
		{
			if (root._dying) return;
			List<GameObject> all = new List<GameObject>();
			Subtree(root, all);
			foreach (GameObject go in all) go._dying = true;
			foreach (GameObject go in all)
				foreach (Component c in go._components.ToArray())
					if (c._enableCalled) { c._enableCalled = false; Send(c, "OnDisable"); }
			foreach (GameObject go in all)
				foreach (Component c in go._components.ToArray())
					if (c._awoken && !c._destroyed) { c._dying = true; Send(c, "OnDestroy"); }
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components)
				{
					if (c is MonoBehaviour) Coroutine.Stop((MonoBehaviour)c, x => true);
					c._destroyed = true;
				}
				go._destroyed = true;
			}
			Transform t = root._transform;
			if ((object)t._parent != null) { t._parent._children.RemoveAll(x => ReferenceEquals(x, t)); t._parent = null; }
		}

		static void Subtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go._transform._children.ToArray()) Subtree(child._gameObject, list);
		}

		// ---- frame loop ----

		internal static void Frame()
		{
			if (Paused) return;
			Time.BeginFrame();
			List<Event> events = Input.BeginFrame();
			RunStarts();
			foreach (Component c in Live.ToArray()) if (Running(c)) Send(c, "Update");
			Coroutine.RunAll();
			foreach (Component c in Live.ToArray()) if (Running(c)) Send(c, "LateUpdate");
			foreach (Component c in Live.ToArray())
				if (c is IEngineTick && !c._destroyed && c._awoken && c.IsEnabled && c._gameObject.IsLive && c._gameObject.activeInHierarchy)
				{
					try { ((IEngineTick)c).EngineTick(); }
					catch (Exception e) { ReportException(e); }
				}
			RunGUI(events);
			RunDestroyQueue();
			if (PendingLevel != null)
			{
				string level = PendingLevel;
				PendingLevel = null;
				LoadLevel(level);
			}
			Prune();
		}

		static void RunStarts()
		{
			bool progress = true;
			while (progress && _startQueue.Count > 0)
			{
				progress = false;
				Component[] list = _startQueue.ToArray();
				_startQueue.Clear();
				foreach (Component c in list)
				{
					if (c._destroyed || c._started) continue;
					if (!c.IsEnabled || !c._gameObject.IsLive || !c._gameObject.activeInHierarchy) { _startQueue.Add(c); continue; }
					c._started = true;
					progress = true;
					object r = Send(c, "Start");
					if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
				}
			}
		}

		static void RunGUI(List<Event> events)
		{
			List<Component> gui = Live.FindAll(c => c is MonoBehaviour && FindMessage(c.GetType(), "OnGUI", 0) != null);
			Host.GuiShown.Clear();
			if (gui.Count == 0) return;
			events.Add(Input.MakeEvent(EventType.Repaint));
			foreach (Event e in events)
			{
				Event.current = e;
				foreach (Component c in gui) if (Running(c)) Send(c, "OnGUI");
			}
			Event.current = null;
		}

		static void Prune()
		{
			Live.RemoveAll(c => c._destroyed);
			SceneObjects.RemoveAll(g => g._destroyed);
			_startQueue.RemoveAll(c => c._destroyed);
		}

		internal static void SendToAll(string name, bool value)
		{
			foreach (Component c in Live.ToArray())
				if (!c._destroyed && c._awoken && c._gameObject.IsLive && c._gameObject.activeInHierarchy) Send(c, name, value);
		}

		// ---- scenes ----

		// Builds the new scene first with its messages held back, so an unknown name changes nothing;
		// then the old scene goes (OnDisable/OnDestroy) and the new objects get Awake/OnEnable.
		internal static void LoadLevel(string name)
		{
			BeginDefer();
			// Unlike Unity, which loads only what the scene holds, every level loaded here starts
			// with an object named "Main Camera", tagged "MainCamera" and carrying a Camera, made
			// before the scene builder runs. For an unknown name it is thrown away with the rest.
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			bool known;
			try
			{
				known = Host.SceneBuilder != null && Host.SceneBuilder(name);
			}
			catch (Exception e)
			{
				ReportException(e);
				known = true;
			}
			_deferDepth--;
			List<GameObject> fresh = TakePending();
			if (!known)
			{
				foreach (GameObject go in fresh)
				{
					foreach (Component c in go._components) c._destroyed = true;
					go._destroyed = true;
				}
				Prune();
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			HashSet<GameObject> keep = new HashSet<GameObject>(fresh, ReferenceEqualityComparer.Instance);
			foreach (GameObject go in SceneObjects.ToArray())
				if (!go._destroyed && go._transform._parent == null && !keep.Contains(go) && !Kept(go)) DestroyNow(go, false);
			Host.LoadedScene = name;
			Prune();
			Activate(fresh);
		}

		static bool Kept(GameObject go)
		{
			if (go._dontDestroy) return true;
			foreach (Transform child in go._transform._children) if (Kept(child._gameObject)) return true;
			return false;
		}

		internal static void Reset()
		{
			foreach (GameObject go in SceneObjects)
			{
				foreach (Component c in go._components) c._destroyed = true;
				go._destroyed = true;
			}
			SceneObjects.Clear();
			Live.Clear();
			_startQueue.Clear();
			_pending.Clear();
			_destroyQueue.Clear();
			Coroutine._all.Clear();
			_deferDepth = 0;
			_assetDepth = 0;
			PendingLevel = null;
			Paused = false;
		}
	}
}
