using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class MicrogameTests
	{
		static string More(GameRun run, string script)
		{
			TextWriter old = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				foreach (string line in script.Split('\n'))
					if (line.Trim().Length > 0) run.Call("Player.Program", "Command", line.Trim());
			}
			finally
			{
				Console.SetOut(old);
			}
			run.Output += output.ToString();
			return output.ToString();
		}

		static object OpenTest(GameRun run, string type, int level)
		{
			run.Play("frames 1", "--scene", "MicroGamesTest");
			object input = run.Call("InputManager", "GetInstance");
			object layer = Enum.Parse(run.Type("eInputLayers"), "MICROGAME");
			GameRun.Call(input, "PopLayer", layer);
			object test = run.Call("UnityEngine.Object", "FindObjectOfType", run.Type("MicroGamesTest"));
			object existing = GameRun.Get(test, "microGamesWindow");
			if (existing != null) GameRun.Call(GameRun.Get(existing, "_gameObject"), "SetActive", false);
			object w = Activator.CreateInstance(run.Type(type));
			GameRun.Call(w, "Initialize");
			GameRun.Call(w, "SetupMobileScaling");
			object ui = run.Call("UIManager", "GetInstance");
			GameRun.Call(ui, "AddWindow", w);
			GameRun.Call(w, "SetupMicrogame_Test", level);
			GameRun.Call(input, "PushLayer", layer, w, Enum.Parse(run.Type("LayerControl"), "PROCESS_THIS_LAYER_IF_HIT"));
			GameRun.Call(ui, "Show", GameRun.Get(w, "_uiType"));
			return w;
		}

		[Theory]
		[InlineData("FixBones")]
		[InlineData("ChemicalZ")]
		[InlineData("FeedingGame")]
		[InlineData("CleansingGame")]
		[InlineData("ToothbrushGame")]
		[InlineData("PhotoGame")]
		[InlineData("FlowerArrangement")]
		[InlineData("MakeupGame")]
		public void Dev(string type)
		{
			GameRun run = new GameRun();
			string script = File.Exists("/tmp/micro-dev-" + type + ".txt") ? File.ReadAllText("/tmp/micro-dev-" + type + ".txt") : "wait 1\nscreen";
			try
			{
				object w = OpenTest(run, type, 1);
				More(run, script);
			}
			finally
			{
				File.WriteAllText("/tmp/micro-dev-" + type + ".out", run.Output);
			}
		}
	}
}
