// Stand-in for UnityEngine's MonoBehaviour (the Unity engine can't be had here).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindReceiver(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Engine.Call(this, m, Engine.Args(m, value));
			return routine == null ? null : Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c._methodName == methodName); }

		public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c._routine == routine); }

		public void StopCoroutine(Coroutine routine) { Coroutine.Stop(this, c => c == routine); }

		public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }

		public static void print(object message) { Debug.Log(message); }
	}
}
