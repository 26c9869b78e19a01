// The player's scene table: each scene is a file Scenes/<name>.xml in the prefab format holding
// the scene's root script and the objects its inspector fields point at.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		public static string Folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Scenes");
		// The game's assembly, named here so that the scene files can name its classes.
		public static readonly System.Reflection.Assembly Game = typeof(AppManager).Assembly;

		public static bool Build(string name)
		{
			string file = System.IO.Path.Combine(Folder, name + ".xml");
			if (!File.Exists(file)) return false;
			Host.BuildObjects(File.ReadAllText(file));
			return true;
		}
	}
}
