// Stand-in for Unity's prefab, scene and animation-clip serialisation: one plain XML format (the Unity engine can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace UnityEngine
{
	// Reads the XML format described in the README: <GameObject name active tag> holding child
	// <GameObject>s, a <Transform .../> and component elements named by class; attributes set members.
	internal static class PrefabReader
	{
		const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		sealed class Context
		{
			public string source;
			public GameObject root;                       // prefab: paths start here
			public List<GameObject> roots;                // scene: a path's first part names a root
			public readonly List<KeyValuePair<object, XElement>> members = new List<KeyValuePair<object, XElement>>();
		}

		// A prefab asset (not in the scene, no messages).
		internal static GameObject ReadPrefab(string xml, string fileName, string source)
		{
			XElement el = XDocument.Parse(xml).Root;
			if (el.Name.LocalName != "GameObject") throw new FormatException("the root element must be <GameObject>");
			Engine.BeginAsset();
			try
			{
				Context ctx = new Context { source = source };
				ctx.root = Build(el, null, ctx);
				// Unity names a loaded prefab root after its asset file; here a name attribute,
				// when given, takes precedence over fileName.
				if (el.Attribute("name") == null) ctx.root.name = fileName;
				ApplyMembers(ctx);
				return ctx.root;
			}
			finally
			{
				Engine.EndAsset();
			}
		}

		// Scene objects: a <GameObject> or a <Scene> of several; they get Awake/OnEnable when all are built.
		internal static List<GameObject> ReadScene(string xml, string source)
		{
			XElement el = XDocument.Parse(xml).Root;
			Context ctx = new Context { source = source, roots = new List<GameObject>() };
			Engine.BeginDefer();
			try
			{
				if (el.Name.LocalName == "GameObject")
				{
					ctx.root = Build(el, null, ctx);
					ctx.roots.Add(ctx.root);
					ctx.roots = null;
					ApplyMembers(ctx);
					return new List<GameObject> { ctx.root };
				}
				foreach (XElement child in el.Elements("GameObject")) ctx.roots.Add(Build(child, null, ctx));
				ApplyMembers(ctx);
				return new List<GameObject>(ctx.roots);
			}
			finally
			{
				Engine.EndDefer();
			}
		}

		internal static AnimationClip ReadClip(string xml, string fileName, string source)
		{
			XElement el = XDocument.Parse(xml).Root;
			Context ctx = new Context { source = source };
			AnimationClip clip = new AnimationClip();
			clip.name = fileName;
			SetAttributes(clip, el, ctx, false);
			foreach (XElement e in el.Elements("Event"))
			{
				AnimationEvent ev = new AnimationEvent();
				SetAttributes(ev, e, ctx);
				clip.AddEvent(ev);
			}
			foreach (XElement e in el.Elements("Curve"))
			{
				AnimationClip.Curve curve = new AnimationClip.Curve { path = (string)e.Attribute("path") ?? "", property = (string)e.Attribute("property") ?? "" };
				string[] keys = ((string)e.Attribute("keys") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				curve.times = Array.ConvertAll(keys, k => float.Parse(k.Split(':')[0], Inv));
				curve.values = Array.ConvertAll(keys, k => float.Parse(k.Split(':')[1], Inv));
				clip._curves.Add(curve);
			}
			return clip;
		}

		static GameObject Build(XElement el, Transform parent, Context ctx)
		{
			GameObject go = new GameObject((string)el.Attribute("name") ?? "GameObject");
			if (parent != null) go._transform.SetParent(parent, false);
			if (el.Attribute("tag") != null) go.tag = (string)el.Attribute("tag");
			if (el.Attribute("active") != null) go._activeSelf = bool.Parse((string)el.Attribute("active"));
			List<Type> added = new List<Type>();
			foreach (XElement child in el.Elements())
			{
				string kind = child.Name.LocalName;
				if (kind == "GameObject") { Build(child, go._transform, ctx); continue; }
				if (kind == "Transform") { ctx.members.Add(new KeyValuePair<object, XElement>(go._transform, child)); continue; }
				Type type = TypeFinder.Find(kind, typeof(Component));
				if (type == null || type.IsAbstract || type == typeof(Transform))
				{
					Warn(ctx, "no component class '" + kind + "'");
					continue;
				}
				Component c = (Component)Activator.CreateInstance(type, true);
				Engine.Attach(go, c);
				added.Add(type);
				ctx.members.Add(new KeyValuePair<object, XElement>(c, child));
			}
			foreach (Type t in added) Engine.AddRequired(go, t);
			return go;
		}

		static void ApplyMembers(Context ctx)
		{
			foreach (KeyValuePair<object, XElement> p in ctx.members) SetAttributes(p.Key, p.Value, ctx);
		}

		// Attributes set members by name; child elements set plain-class members (<field><item .../></field>).
		static void SetAttributes(object target, XElement el, Context ctx, bool children = true)
		{
			foreach (XAttribute a in el.Attributes())
			{
				Type type;
				Action<object, object> set = FindMember(target.GetType(), a.Name.LocalName, out type);
				if (set == null) { Warn(ctx, target.GetType().Name + " has no member '" + a.Name.LocalName + "'"); continue; }
				try { set(target, Convert(a.Value, type, ctx)); }
				catch (Exception e) { Warn(ctx, target.GetType().Name + "." + a.Name.LocalName + " = '" + a.Value + "': " + e.Message); }
			}
			if (!children) return;
			foreach (XElement child in el.Elements())
			{
				Type type;
				Action<object, object> set = FindMember(target.GetType(), child.Name.LocalName, out type);
				if (set == null) { Warn(ctx, target.GetType().Name + " has no member '" + child.Name.LocalName + "'"); continue; }
				Type item = ElementType(type);
				if (item == null)
				{
					XElement one = child.Element("item") ?? child;
					set(target, ReadItem(one, type, ctx));
					continue;
				}
				List<object> values = new List<object>();
				foreach (XElement i in child.Elements("item")) values.Add(ReadItem(i, item, ctx));
				set(target, MakeCollection(type, item, values));
			}
		}

		static object ReadItem(XElement el, Type type, Context ctx)
		{
			if (IsSimple(type)) return Convert((string)el.Attribute("value") ?? "", type, ctx);
			object o = type.IsValueType || type.GetConstructor(Members | BindingFlags.Instance, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			SetAttributes(o, el, ctx);
			return o;
		}

		/// <summary>
		/// Unity's serializer fills only serialized fields. Here any field, private ones included,
		/// or any writable property on the type or its bases can be set. A field wins over a
		/// property of the same name on the same class.
		/// </summary>
		static Action<object, object> FindMember(Type type, string name, out Type memberType)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null) { memberType = f.FieldType; return f.SetValue; }
				PropertyInfo p = t.GetProperty(name, Members);
				if (p != null && p.CanWrite) { memberType = p.PropertyType; return (o, v) => p.SetValue(o, v); }
			}
			memberType = null;
			return null;
		}

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static object MakeCollection(Type type, Type item, List<object> values)
		{
			if (type.IsArray)
			{
				Array a = Array.CreateInstance(item, values.Count);
				for (int i = 0; i < values.Count; i++) a.SetValue(values[i], i);
				return a;
			}
			IList list = (IList)Activator.CreateInstance(type);
			foreach (object v in values) list.Add(v);
			return list;
		}

		static bool IsSimple(Type t)
		{
			return t == typeof(string) || t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t)
				|| t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion)
				|| t == typeof(Color) || t == typeof(Rect);
		}

		static object Convert(string s, Type t, Context ctx)
		{
			if (t == typeof(string)) return s;
			Type item = ElementType(t);
			if (item != null)
			{
				List<object> values = new List<object>();
				if (s.Length > 0)
					foreach (string part in s.Split(';')) values.Add(Convert(part, item, ctx));
				return MakeCollection(t, item, values);
			}
			if (typeof(Object).IsAssignableFrom(t)) return Reference(s.Trim(), t, ctx);
			s = s.Trim();
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(bool)) return bool.Parse(s);
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, Inv);
			if (t == typeof(Vector2)) { float[] f = Floats(s, 2, 2); return new Vector2(f[0], f[1]); }
			if (t == typeof(Vector3)) { float[] f = Floats(s, 2, 3); return new Vector3(f[0], f[1], f[2]); }
			if (t == typeof(Quaternion)) { float[] f = Floats(s, 4, 4); return new Quaternion(f[0], f[1], f[2], f[3]); }
			if (t == typeof(Color)) { float[] f = Floats(s, 3, 4, 1f); return new Color(f[0], f[1], f[2], f[3]); }
			if (t == typeof(Rect)) { float[] f = Floats(s, 4, 4); return new Rect(f[0], f[1], f[2], f[3]); }
			throw new FormatException("a " + t.Name + " can't be written as an attribute");
		}

		// "x,y[,z[,w]]": at least min numbers; missing ones are 0 (the 4th of a colour is 1).
		static float[] Floats(string s, int min, int max, float fourth = 0f)
		{
			string[] parts = s.Split(',');
			if (parts.Length < min || parts.Length > max) throw new FormatException("expected " + min + (max > min ? "-" + max : "") + " numbers");
			float[] f = new float[4];
			f[3] = fourth;
			for (int i = 0; i < parts.Length; i++) f[i] = float.Parse(parts[i].Trim(), Inv);
			return f;
		}

		// "res:<path>" loads an asset; otherwise a path inside the prefab ("." the root, "A/B", "A/B#Class").
		static object Reference(string s, Type t, Context ctx)
		{
			if (s.Length == 0) return null;
			if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), t);
			if (!typeof(Component).IsAssignableFrom(t) && !t.IsAssignableFrom(typeof(GameObject))) return Resources.Load(s, t);
			string className = null;
			int hash = s.IndexOf('#');
			if (hash >= 0) { className = s.Substring(hash + 1); s = s.Substring(0, hash); }
			GameObject go = FindPath(s, ctx);
			if (go == null) throw new FormatException("no object at '" + s + "'");
			if (className == null && t.IsAssignableFrom(typeof(GameObject))) return go;
			foreach (Component c in go._components)
			{
				if (!t.IsInstanceOfType(c)) continue;
				if (className == null) return c;
				for (Type ct = c.GetType(); ct != null; ct = ct.BaseType)
					if (ct.Name == className) return c;
			}
			throw new FormatException("'" + s + "' has no " + (className ?? t.Name));
		}

		static GameObject FindPath(string path, Context ctx)
		{
			if (ctx.roots == null)
			{
				if (path == "." || path.Length == 0) return ctx.root;
				Transform t = ctx.root._transform.Find(path);
				return t == null ? null : t._gameObject;
			}
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject r in ctx.roots)
			{
				if (r.name != first) continue;
				if (slash < 0) return r;
				Transform t = r._transform.Find(path.Substring(slash + 1));
				return t == null ? null : t._gameObject;
			}
			return null;
		}

		static void Warn(Context ctx, string message) { Debug.LogWarning("'" + ctx.source + "': " + message); }
	}

	// Finds a class by its simple name in every loaded assembly (the engine, the plug-ins, the game).
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> _found = new Dictionary<string, Type>();

		internal static Type Find(string name, Type baseType)
		{
			string key = baseType.FullName + "|" + name;
			Type found;
			if (_found.TryGetValue(key, out found)) return found;
			LoadReferenced();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) _found[key] = found;
			return found;
		}

		static void LoadReferenced()
		{
			HashSet<string> seen = new HashSet<string>();
			Queue<Assembly> todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (todo.Count > 0)
			{
				Assembly a = todo.Dequeue();
				if (!seen.Add(a.FullName) || a.GetName().Name.StartsWith("System") || a.GetName().Name.StartsWith("Microsoft")) continue;
				foreach (AssemblyName r in a.GetReferencedAssemblies())
				{
					if (seen.Contains(r.FullName) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft")) continue;
					try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { }
				}
			}
		}
	}
}
