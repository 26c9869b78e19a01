// Stand-in for UnityEngine's MonoBehaviour (the Unity engine can't be had here).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}
}
