// The player's side of the Unity stand-in: world reset, scenes, the frame loop and scripted input (not part of Unity's API).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		static string _resourcesRoot = Path.Combine(AppContext.BaseDirectory, "Assets", "Game", "Resources");

		// The scene table: builds the named scene's root objects, false if the name is unknown.
		public static Func<string, bool> SceneBuilder;

		public static string ResourcesRoot
		{
			get { return _resourcesRoot; }
			set { _resourcesRoot = value; Resources.ClearCache(); }
		}

		public static bool QuitRequested { get; internal set; }

		public static string LoadedScene { get; internal set; }

		// What OnGUI drew in the last frame's Repaint pass, one line each (GUI draws nothing itself).
		public static readonly List<string> GuiShown = new List<string>();

		// A fresh empty world: objects, cached assets, time, input and pending loads all cleared.
		public static void Reset(string persistentDataPath, int width = 1024, int height = 768)
		{
			Engine.Reset();
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			TouchScreenKeyboard.Reset();
			Screen.Reset(width, height);
			Event.current = null;
			Engine.PersistentDataPath = persistentDataPath;
			QuitRequested = false;
			LoadedScene = null;
			GuiShown.Clear();
		}

		// Loads a scene at once (for the first scene); Application.LoadLevel does the same at the end of a frame.
		public static void LoadScene(string name)
		{
			Engine.PendingLevel = null;
			Engine.LoadLevel(name);
		}

		// One frame of 1/30 s: input, Start, Update, coroutines, LateUpdate, engine ticks, OnGUI,
		// the Destroy queue and a pending LoadLevel. Nothing runs while the application is paused.
		public static void Frame() { Engine.Frame(); }

		// Builds scene objects from the prefab format (a <GameObject>, or a <Scene> holding several).
		public static List<GameObject> BuildObjects(string xml) { return PrefabReader.ReadScene(xml, "scene"); }

		public static void SetMouse(float x, float y) { Enqueue(Input.Kind.Move, x, y, 0, KeyCode.None, '\0'); }

		public static void MouseDown(int button) { Enqueue(Input.Kind.Down, 0f, 0f, button, KeyCode.None, '\0'); }

		public static void MouseUp(int button) { Enqueue(Input.Kind.Up, 0f, 0f, button, KeyCode.None, '\0'); }

		public static void KeyPress(KeyCode key) { Enqueue(Input.Kind.Press, 0f, 0f, 0, key, '\0'); }

		public static void TypeText(string text)
		{
			foreach (char c in text) Enqueue(Input.Kind.Char, 0f, 0f, 0, KeyCode.None, c);
		}

		// Android's pause and resume: OnApplicationFocus and OnApplicationPause to every component.
		public static void SetPaused(bool paused)
		{
			if (paused == Engine.Paused) return;
			if (paused)
			{
				Engine.SendToAll("OnApplicationFocus", false);
				Engine.SendToAll("OnApplicationPause", true);
			}
			else
			{
				Engine.SendToAll("OnApplicationPause", false);
				Engine.SendToAll("OnApplicationFocus", true);
			}
			Engine.Paused = paused;
		}

		// The active scene's root objects in creation order.
		public static IEnumerable<GameObject> RootObjects()
		{
			foreach (GameObject go in Engine.SceneObjects.ToArray())
				if (!go._destroyed && (object)go._transform._parent == null) yield return go;
		}

		static void Enqueue(Input.Kind kind, float x, float y, int button, KeyCode key, char ch)
		{
			Input.Action a = new Input.Action();
			a.kind = kind;
			a.x = x;
			a.y = y;
			a.button = button;
			a.key = key;
			a.ch = ch;
			Input.Enqueue(a);
		}
	}
}
