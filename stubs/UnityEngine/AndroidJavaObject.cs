// Stand-in for UnityEngine's AndroidJavaObject (the Unity engine can't be had here).
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The Java side of a plain device: every call is logged as "AndroidJava: class.method(args)" and
	/// answered with an empty value: false, 0, "", or another stand-in object named after the call.
	/// The only string with content is getPackageName, which answers PackageName. Nothing is ever
	/// bought or unlocked here.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>What getPackageName answers: a short name, never a full package.</summary>
		public static string PackageName = "game";

		private readonly string _name;

		public AndroidJavaObject(string className, params object[] args)
		{
			_name = className;
		}

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Log(methodName, args);
			return Answer<ReturnType>(methodName, methodName + "()");
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Log(methodName, args);
			return Answer<ReturnType>(methodName, methodName + "()");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Debug.Log("AndroidJava: " + _name + "." + fieldName);
			return Answer<FieldType>(fieldName, fieldName);
		}

		public void Dispose() { }

		private void Log(string methodName, object[] args)
		{
			string list = args == null ? string.Empty : string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()));
			Debug.Log("AndroidJava: " + _name + "." + methodName + "(" + list + ")");
		}

		private T Answer<T>(string member, string call)
		{
			Type type = typeof(T);
			object answer = null;
			if (type == typeof(AndroidJavaClass)) answer = new AndroidJavaClass(_name + "." + call);
			else if (type == typeof(AndroidJavaObject)) answer = new AndroidJavaObject(_name + "." + call);
			else if (type == typeof(string)) answer = member == "getPackageName" ? PackageName : string.Empty;
			return answer != null ? (T)answer : default(T);
		}
	}
}
