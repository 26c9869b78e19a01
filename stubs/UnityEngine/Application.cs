// Stand-in for UnityEngine's Application (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	// An Android player, not the editor.
	public sealed class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Engine.PendingLevel = name; }

		public static void Quit() { Host.QuitRequested = true; }

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
	}
}
