// Stand-in for UnityEngine's Debug (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	// Each call prints one line to standard output.
	public sealed class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogException(Exception exception)
		{
			string where = exception.TargetSite == null ? "" : " (at " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
			Write("Error: ", exception.GetType().Name + ": " + exception.Message + where);
		}

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix + text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));
		}
	}
}
