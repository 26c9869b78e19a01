// Stand-in for UnityEngine's ScriptableObject (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (string message in new string[] { "Awake", "OnEnable" })
			{
				System.Reflection.MethodInfo m = Engine.FindMessage(type, message, 0);
				if (m != null) Engine.Call(o, m, null);
			}
			return o;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
