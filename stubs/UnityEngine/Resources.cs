// Stand-in for UnityEngine's Resources (the Unity engine can't be had here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	// Reads <Host.ResourcesRoot>/<path>.<ext>, matching names without regard to case as Unity does:
	// .prefab gives a GameObject (an asset: not in the scene), .anim an AnimationClip, .xml/.txt/...
	// a TextAsset. Other asset types (art, sound) come back as blank placeholders named after the path.
	// A missing data file or prefab gives null. Loaded assets are cached by path and type.
	public sealed class Resources
	{
		static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			path = (path ?? "").Replace('\\', '/').Trim('/');
			string key = path.ToLowerInvariant() + "|" + type.FullName;
			Object found;
			if (_cache.TryGetValue(key, out found) && found) return found;
			found = LoadUncached(path, type);
			if (found) _cache[key] = found;
			return found;
		}

		static Object LoadUncached(string path, Type type)
		{
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = (GameObject)Load(path, typeof(GameObject));
				return go == null ? null : go.GetComponent(type);
			}
			if (type == typeof(GameObject)) return LoadPrefab(path);
			if (type == typeof(TextAsset)) return LoadText(path);
			if (type == typeof(AnimationClip)) return LoadClip(path) ?? Placeholder(path, type);
			if (type == typeof(Object))
			{
				Object o = Load(path, typeof(GameObject));
				if (o == null && FindFile(path, ".anim") != null) o = Load(path, typeof(AnimationClip));
				return o ?? Load(path, typeof(TextAsset));
			}
			// Unity gives null when no such asset exists; here any other type gives a blank object
			// even when no file is found.
			return Placeholder(path, type);
		}

		/// <summary>
		/// Nothing is unloaded and the cache keeps every asset, while Unity frees assets that are
		/// no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static GameObject LoadPrefab(string path)
		{
			string file = FindFile(path, ".prefab");
			if (file == null) return null;
			try
			{
				return PrefabReader.ReadPrefab(File.ReadAllText(file), Path.GetFileNameWithoutExtension(file), path);
			}
			catch (Exception e)
			{
				Debug.LogError("Prefab '" + path + "' could not be read: " + e.Message);
				return null;
			}
		}

		static TextAsset LoadText(string path)
		{
			string file = FindFile(path, TextExtensions);
			if (file == null) return null;
			TextAsset t = new TextAsset();
			t.name = Path.GetFileNameWithoutExtension(file);
			t._text = File.ReadAllText(file, Encoding.UTF8);
			return t;
		}

		static AnimationClip LoadClip(string path)
		{
			string file = FindFile(path, ".anim");
			if (file == null) return null;
			try
			{
				return PrefabReader.ReadClip(File.ReadAllText(file), Path.GetFileNameWithoutExtension(file), path);
			}
			catch (Exception e)
			{
				Debug.LogError("Animation clip '" + path + "' could not be read: " + e.Message);
				return null;
			}
		}

		static Object Placeholder(string path, Type type)
		{
			if (type.IsAbstract)
			{
				Type concrete = null;
				foreach (Type t in type.Assembly.GetTypes())
					if (!t.IsAbstract && type.IsAssignableFrom(t)) { concrete = t; break; }
				if (concrete == null) return null;
				type = concrete;
			}
			Object o;
			if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				o = (Object)Activator.CreateInstance(type, true);
			else
			{
				o = (Object)RuntimeHelpers.GetUninitializedObject(type);
				o.InitUninitialized();
			}
			int slash = path.LastIndexOf('/');
			o.name = slash < 0 ? path : path.Substring(slash + 1);
			return o;
		}

		// The first existing file <path><ext>, trying the exact case first, then ignoring case.
		static string FindFile(string path, params string[] extensions)
		{
			string root = Host.ResourcesRoot;
			foreach (string ext in extensions)
			{
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return f;
			}
			string[] parts = path.Split('/');
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.EnumerateDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1];
			foreach (string ext in extensions)
				foreach (string f in Directory.EnumerateFiles(dir))
					if (string.Equals(Path.GetFileName(f), last + ext, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		internal static void ClearCache() { _cache.Clear(); }
	}
}
