// Stand-in for the copying done by UnityEngine's Object.Instantiate (the Unity engine can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Instantiate: a GameObject (or a component's object) is copied with its whole hierarchy. Every field of
	// every component is copied: references to objects and components inside the copied hierarchy point to
	// their copies, other engine objects (assets, scene objects outside) are shared, arrays, List<T>,
	// Dictionary<K,V> and plain class instances are copied in depth, strings and values as they are.
	// The copy is a root object named "<name>(Clone)"; its Awake/OnEnable run once it is complete.
	internal static class ObjectCloner
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp == null)
			{
				// Unity makes an independent copy of such an object. This stub copies its fields
				// shallowly, so reference fields, such as a Material's property table, stay shared
				// with the original.
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = (object)go != null ? go : comp._gameObject;
			Engine.BeginDefer();
			try
			{
				GameObject root = CopyHierarchy(source, null, map);
				root.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
				if (place)
				{
					root._transform.position = position;
					root._transform.rotation = rotation;
				}
				return (Object)map[original];
			}
			finally
			{
				Engine.EndDefer();
			}
		}

		static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			map[src._transform] = dst._transform;
			dst.tag = src.tag;
			dst._activeSelf = src._activeSelf;
			if (parent != null) dst._transform.SetParent(parent, false);
			dst._transform.localPosition = src._transform.localPosition;
			dst._transform.localRotation = src._transform.localRotation;
			dst._transform.localScale = src._transform.localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Engine.Attach(dst, n);
				map[c] = n;
			}
			foreach (Transform child in src._transform._children) CopyHierarchy(child._gameObject, dst._transform, map);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour) ((Behaviour)dst)._enabled = ((Behaviour)src)._enabled;
			// Unity copies a component through its serializer, which carries no Dictionary or
			// delegate fields and only [Serializable] plain classes. Here every instance field of
			// the component's own classes is copied, those included, down to but not including
			// MonoBehaviour, Behaviour or Component.
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object) return v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Type || v is MemberInfo) return v;
			Delegate d = v as Delegate;
			if (d != null)
			{
				object target;
				if (d.Target == null || d.GetInvocationList().Length != 1 || !map.TryGetValue(d.Target, out target)) return v;
				return Delegate.CreateDelegate(t, target, d.Method);
			}
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1 || t.GetElementType().IsPrimitive) return map[v] = a.Clone();
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(Copy(e, map));
				return nl;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
				map[v] = nd;
				foreach (DictionaryEntry e in (IDictionary)v) nd[Copy(e.Key, map)] = Copy(e.Value, map);
				return nd;
			}
			string asm = t.Assembly.GetName().Name;
			if (t.Assembly == typeof(object).Assembly || asm.StartsWith("System") || asm.StartsWith("Microsoft")) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Fields))
					f.SetValue(copy, Copy(f.GetValue(v), map));
			return copy;
		}
	}
}
