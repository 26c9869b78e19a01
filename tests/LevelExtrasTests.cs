using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Power-ups, mystery crates, side quests and assistants in funeraria levels, each level started
	/// in InteriorScene on a profile that stands at it.
	/// </summary>
	public class LevelExtrasTests
	{
		// The upgrade shop comes first; Continue starts the level, which is playing 6 s later.
		const string SHOP_CONTINUE = "wait 3\nclick 896 58\n";
		// Power-up buttons (chamomile, gramophone, anvil), the picker's slots (gramophone, anvil,
		// chamomile) and the description window's OK.
		const string CHAMOMILE = "click 90 58\nwait 0.5\nclick 474 192\nwait 0.5\nclick 224 384\nwait 0.5\n";
		const string GRAMOPHONE = "click 174 58\nwait 0.5\nclick 243 192\nwait 0.5\nclick 224 384\nwait 0.5\n";
		const string ANVIL = "click 259 58\nwait 0.5\nclick 358 192\nwait 0.5\nclick 224 384\nwait 0.5\n";
		// Tutorials of the first level and of the power-ups done, the level's zombies already met.
		static readonly string[] SEEN = { "Tutorial_1=1", "Tutorial_2=1", "Tutorial_3=1", "Tutorial_27=1", "Tutorial_28=1",
			"Tutorial_29=1", "ZombieSeen_1=1", "ZombieSeen_2=1", "ZombieSeen_8=1" };

		/// <summary>A fresh run whose only profile stands at the town's level (index from 0).</summary>
		static GameRun AtLevel(int town, int level, params string[] keys)
		{
			GameRun run = new GameRun();
			File.WriteAllText(Path.Combine(run.SaveFolder, "GM2AppData.xml"),
				"<data><entry key=\"Active_User\" value=\"Player\"/><entry key=\"All_Players\" value=\":Player\"/></data>");
			string entries = "<entry key=\"GameMode\" value=\"2\"/><entry key=\"CurrentTown\" value=\"" + town
				+ "\"/><entry key=\"CurrentLevel\" value=\"" + level + "\"/>";
			foreach (string kv in SEEN) entries += Entry(kv);
			foreach (string kv in keys) entries += Entry(kv);
			File.WriteAllText(Path.Combine(run.SaveFolder, "Player.xml"), "<data>" + entries + "</data>");
			return run;
		}

		static string Entry(string kv)
		{
			string[] p = kv.Split('=');
			return "<entry key=\"" + p[0] + "\" value=\"" + p[1] + "\"/>";
		}

		static string Play(GameRun run, string script)
		{
			string output = run.Play(script, "--scene", "InteriorScene");
			Assert.DoesNotContain("Error: ", output);
			return output;
		}

		// The part of the output from the line "> command" (its n-th appearance, from 1) to the next one.
		static string After(string output, string command, int n = 1)
		{
			int at = -1;
			for (int i = 0; i < n; i++) at = output.IndexOf("> " + command + "\n", at + 1);
			Assert.True(at >= 0, command);
			return output.Substring(at);
		}

		static string Screen(string output, string command, int n = 1)
		{
			string s = After(output, command, n);
			int start = s.IndexOf("scene InteriorScene");
			Assert.True(start >= 0, "no screen after " + command);
			int end = s.IndexOf("\n> ", start);
			return end < 0 ? s.Substring(start) : s.Substring(start, end - start);
		}

		static int Count(string text, string pattern)
		{
			return Regex.Matches(text, pattern).Count;
		}

		static object Instance(GameRun run, string type)
		{
			return run.Call(type, "GetInstance");
		}

		// ---------------------------------------------------------------- power-ups

		[Fact]
		public void AnvilKnocksOutTheLooseZombieAndItsCrateOpensForMoreTime()
		{
			// Town 5, level 1: the wrestler wakes up at once and goes after Bonnie.
			GameRun run = AtLevel(5, 0);
			string output = Play(run, SHOP_CONTINUE + "wait 19\nscreen\n" + ANVIL + "wait 2\nscreen\n"
				+ "click 587 242\nwait 0.3\nscreen\nwait 2\nscreen\n");
			string before = Screen(output, "wait 19");
			Assert.Contains("background/town5/powerup_3", before);
			Assert.Matches("Wrestler/zombie8/zombie8_0 .* sprite (attack|walk)_", before);

			string after = Screen(output, "wait 2");
			Assert.DoesNotContain("powerup_3", after);
			Assert.Contains("Wrestler/zombie8/zombie8_0 [475,240 70x110] sprite dazed", after);
			Assert.Contains("ZombieManager/powerup_crate/crate/crate_body [547,", after);

			// Tapped, the crate lets out its bonus: ten more seconds on the clock.
			Assert.Contains("powerup_crate/item", Screen(output, "wait 0.3"));
			Assert.DoesNotContain("powerup_crate", Screen(output, "wait 2", 2));
			object hud = run.Call("UIManager", "GetInstance");
			hud = GameRun.Call(hud, "GetWindow", run.Type("UI_Type").GetField("HUD").GetValue(null));
			float elapsed = (float)GameRun.Get(hud, "_currentTime");
			Assert.InRange(elapsed, 13f, 16f);
		}

		[Fact]
		public void ChamomileAddsAStarAndTheGramophoneHoldsPatience()
		{
			GameRun run = AtLevel(5, 0);
			string output = Play(run, SHOP_CONTINUE + "wait 9\nscreen\n" + CHAMOMILE + "screen\n" + GRAMOPHONE
				+ "screen\nwait 9\nscreen\nwait 6\nscreen\n");
			Assert.Equal(3, Count(Screen(output, "wait 9"), "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"));
			string calmed = Screen(output, "click 224 384");
			Assert.Equal(4, Count(calmed, "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"));
			Assert.DoesNotContain("powerup_1", calmed);

			// Frozen (blue) for the ten seconds of bonuscrate_time, then counting down again.
			string frozen = Screen(output, "click 224 384", 2);
			Assert.Equal(4, Count(frozen, "Grandma/patience_halo/star\\d \\S+ \\S+ sprite blue"));
			Assert.Equal(4, Count(Screen(output, "wait 9", 2), "Grandma/patience_halo/star\\d \\S+ \\S+ sprite blue"));
			string later = Screen(output, "wait 6");
			Assert.Equal(0, Count(later, "sprite blue"));
			Assert.InRange(Count(later, "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"), 1, 4);
		}

		[Fact]
		public void SharedGameGivesChamomileTwoStarsAndLowerTownsNoPowerUps()
		{
			// The Facebook share boost: two stars instead of one.
			GameRun run = AtLevel(5, 0, "PowerUpBoost=1");
			string output = Play(run, SHOP_CONTINUE + "wait 9\n" + CHAMOMILE + "screen\n");
			Assert.Equal(5, Count(Screen(output, "click 224 384"), "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"));

			// Town 2 is below every power-up's town: no buttons, and a click there does nothing.
			GameRun low = AtLevel(2, 0);
			string lowOutput = Play(low, SHOP_CONTINUE + "wait 6\n" + CHAMOMILE + "screen\n");
			string screen = Screen(lowOutput, "click 224 384");
			Assert.DoesNotContain("powerup_", screen);
			Assert.DoesNotContain("PowerupsWindow", screen);
		}
	}
}
