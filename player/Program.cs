// The start: does the Unity player's part (the scene table, the first scene, the frame loop with
// scripted input) and nothing more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public const string FIRST_SCENE = "SplashScene";
		const float FRAME_TIME = 1f / 30f;

		public static int Main(string[] args)
		{
			return Run(args, Console.In);
		}

		/// <summary>
		/// Runs the game from its first scene (or --scene NAME) with the commands of SCRIPT, or of
		/// input when there is no SCRIPT; ends at quit, at the script's end or when the game quits.
		/// </summary>
		public static int Run(string[] args, TextReader input)
		{
			string scene = FIRST_SCENE;
			string save = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "save");
			TextReader script = input;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
				else if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
				else script = new StringReader(File.ReadAllText(args[i]));
			}
			Directory.CreateDirectory(save);

			Host.Reset(save);
			Host.SceneBuilder = SceneTable.Build;
			Host.LoadScene(scene);

			string line;
			while (!Host.QuitRequested && (line = script.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (!Command(line)) break;
			}
			return 0;
		}

		static bool Command(string line)
		{
			string[] parts = line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait": Frames((int)Math.Round(Number(arg, 0) / FRAME_TIME)); break;
				case "frames": Frames((int)Number(arg, 0)); break;
				case "move": Move(arg); Frames(1); break;
				case "down": Host.MouseDown(Move(arg)); Frames(1); break;
				case "up": Host.MouseUp(Move(arg)); Frames(1); break;
				case "click": int b = Move(arg); Host.MouseDown(b); Host.MouseUp(b); Frames(2); break;
				case "key": Host.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frames(1); break;
				case "type": Host.TypeText(arg); Frames(arg.Length); break;
				case "pause": Host.SetPaused(true); break;
				case "resume": Host.SetPaused(false); Frames(1); break;
				case "screen": Screen(Console.Out); break;
				case "quit": return false;
				default: Console.WriteLine("Unknown command: " + parts[0]); break;
			}
			return true;
		}

		static void Frames(int count)
		{
			for (int i = 0; i < count && !Host.QuitRequested; i++) Host.Frame();
		}

		// Moves the mouse to X Y; gives the button named after them (0 left, the default, 1 right).
		static int Move(string arg)
		{
			string[] xy = arg.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			Host.SetMouse(Number(xy, 0), Number(xy, 1));
			return (int)Number(xy, 2);
		}

		static float Number(string[] values, int index)
		{
			return index < values.Length ? Number(values[index], 0) : 0f;
		}

		static float Number(string value, float fallback)
		{
			float result;
			return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>
		/// Lists each active object of the scene that shows a sprite or a text: its path, its
		/// screen rectangle (pixels, origin bottom-left) and the sprite's name (and tint) or the text; then what
		/// OnGUI drew (labels, buttons, textures).
		/// </summary>
		public static void Screen(TextWriter output)
		{
			output.WriteLine("scene " + Host.LoadedScene);
			Camera camera = Camera.main;
			foreach (GameObject root in Host.RootObjects())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					GameObject go = t.gameObject;
					Renderer renderer = go.GetComponent<Renderer>();
					if (renderer == null || !renderer.enabled) continue;
					string shown = Shown(go);
					if (shown == null) continue;
					Bounds b = renderer.bounds;
					Vector3 min = camera != null ? camera.WorldToScreenPoint(b.min) : b.min;
					Vector3 max = camera != null ? camera.WorldToScreenPoint(b.max) : b.max;
					output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}] {5}",
						Path(t), min.x, min.y, max.x - min.x, max.y - min.y, shown));
				}
			}
			foreach (string gui in Host.GuiShown) output.WriteLine(gui);
		}

		static string Shown(GameObject go)
		{
			// A fully transparent sprite or text shows nothing.
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			if (text != null) return text.color.a > 0f ? "text \"" + text.text + "\"" : null;
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			if (sprite == null || sprite.color.a <= 0f) return null;
			// A sprite tinted away from white (e.g. a darkened station) shows its tint.
			Color c = sprite.color;
			string tint = c.r == 1f && c.g == 1f && c.b == 1f ? ""
				: string.Format(CultureInfo.InvariantCulture, " tint {0:0.##},{1:0.##},{2:0.##}", c.r, c.g, c.b);
			return "sprite " + sprite.CurrentSpriteName + tint;
		}

		static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}
	}
}
