using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The graveyard games, each started from its level and played with scripted taps through its
	/// load, entrance, play and end states to the summary, whose Continue leaves for the map (or the
	/// town's closing scene) with the score kept on the profile. Each game's pause menu is opened
	/// and resumed on the way. Each level is reached on the map from a returning player's save.
	/// </summary>
	public class GraveyardTests
	{
		// A save with a game mode: the intro runs out, then Play opens the map.
		const string TO_MAP = GameRun.SAVED_TO_MAP;
		// The town's sixth level: the first tap selects it, the second starts it.
		const string LEVEL_6 = "tap /level_6 \nwait 1\ntap /level_6 \nwait 8\n";
		const string PAUSE = "tap /button_pause \nwait 1\nscreen\ntap /button_resume \nwait 1\n";
		const string CONTINUE = "screen\ntap /button_continue \nwait 3\nscreen\n";
		const string GRAVES = "tapall Stations/station11/sprite1 \n";
		// The whack helper's arrow over a burying grave: its knob slid along to the far end.
		const string HELPER = "drag GraveWhackHelper\\(Clone\\)/button GraveWhackHelper\\(Clone\\)/t1\n";
		const int LEVEL = 5;
		// Stone and rail defense: each zombie in sight tapped, a little above its feet, until the night
		// ends; then the summary and its Continue.
		static readonly string STONE_DEFENSE_PLAY = Repeat("tap /zombie[0-9abc]+_0 0 -30\nwait 0.7\n", 45) + "wait 8\n" + CONTINUE;
		static readonly string RAIL_DEFENSE_PLAY = Repeat("tap /zombie[0-9abc]+_0 0 -30\nwait 1\n", 28) + "wait 8\n" + CONTINUE;

		[Fact]
		public void WhackPatternFromTheMapToTheSummary()
		{
			GameRun run = new GameRun(Save(1));
			string output = Play(run, FromMap(1) + "screen\n" + PAUSE
				+ Repeat(GRAVES + "wait 1\n", 20) + "wait 14\n" + CONTINUE);
			Assert.Contains("scene WhackPatternScene", output);
			// Three slots of the five, shifted once toward the middle.
			Assert.Contains("WhackPatternHud/slot1 [306,572 90x100] sprite machine_p1", output);
			Assert.Contains("Zombie Manager 2/", output);
			Paused(output);
			Ended(run, output, 1);
		}

		[Fact]
		public void StoneDefenseFromTheMapToTheSummary()
		{
			GameRun run = new GameRun(Save(2));
			string output = Play(run, FromMap(2) + "screen\n" + PAUSE
				+ STONE_DEFENSE_PLAY);
			Assert.Contains("scene StoneDefenseScene", output);
			Assert.Contains("Parachute(Clone)/sprite", output);
			Paused(output);
			Ended(run, output, 2);
		}

		[Fact]
		public void WhackFromTheMapToTheSummary()
		{
			GameRun run = new GameRun(Save(3));
			string output = Play(run, FromMap(3) + "screen\n" + PAUSE
				+ GRAVES + "wait 5.5\nscreen\n" + HELPER + "wait 0.2\nscreen\n"
				+ Repeat(GRAVES + "wait 2\n", 14) + "wait 12\n" + CONTINUE);
			Assert.Contains("scene WhackScene", output);
			Assert.Contains("casket_move", output);
			// Evvadex first knocks down the zombie walking out under the last tap; then the arrow shows over
			// the first grave being buried, its far end showing the idle arrow, and sliding it finishes
			// the burial at once.
			Assert.Contains("GraveWhackHelper(Clone)/button", Between(output, "> tapall", "> drag"));
			Assert.Contains("GraveWhackHelper(Clone)/t1 [284,482 32x32] sprite mini-arrow-yellow \n", Between(output, "> tapall", "> drag"));
			string helped = Between(output, "> drag", "> tapall");
			Assert.DoesNotContain("GraveWhackHelper(Clone)/button", helped);
			Assert.Contains("text_scorevalue", helped);
			Assert.Contains("text \"$30\"", helped);
			Paused(output);
			Ended(run, output, 3);
		}

		[Fact]
		public void AnEscapingZombieIsWhackedAndCarriedBackIntoAnEmptyGrave()
		{
			const string TOURIST = "Tourist/zombie1[a-c]?/zombie1[a-c]?_0";
			GameRun run = new GameRun(Save(3));
			string output = Play(run, FromMap(3) + "wait 3.5\ntap " + TOURIST + " \nwait 2.5\nscreen\n"
				+ "drag " + TOURIST + " station11/sprite1\\s\\[432,170\nwait 0.5\nscreen\n");
			string[] screens = output.Split("> screen\n");
			// Tapped on its way out, Evvadex runs after it and knocks it down.
			Assert.Matches(TOURIST + " \\[233,140 70x110\\] sprite hit", screens[1]);
			Assert.Contains("station11/sprite1 [432,170 160x120] sprite grave_opened", screens[1]);
			Assert.DoesNotContain("Tourist/zombie1/", screens[2]);
			Assert.Contains("station11/sprite1 [432,170 160x120] sprite grave_closed", screens[2]);
			Assert.Contains("station11/casket_move/casket_move_0 [439,182 150x110] sprite lid", screens[2]);
		}

		[Fact]
		public void AStoneDefenseCrateGivesTheScatterShot()
		{
			// Shot down, a zombie leaves a crate; tapped, it gives five scatter shots of three stones.
			GameRun run = new GameRun(Save(2));
			string output = Play(run, FromMap(2) + "wait 2.5\n" + Repeat("tap /zombie[0-9abc]+_0 0 -10\nwait 0.6\ntap crate/crate_body \nwait 0.3\n", 6)
				+ "screen\nclick 512 500\nwait 0.1\nscreen\n");
			string[] screens = output.Split("> screen\n");
			Assert.Contains("SlingShotUI/slingshot [66,590 48x48] sprite scatter", screens[1]);
			Assert.Contains("SlingShotUI/text_shots [131,598 32x32] text \"x5\"", screens[1]);
			Assert.Contains("SlingShotUI/text_shots [131,598 32x32] text \"x4\"", screens[2]);
			Assert.Equal(3, Regex.Matches(screens[2], "Bullets/bullet_\\d+/sprite .* sprite stone").Count);
		}

		[Fact]
		public void RailDefenseFromTheMapToTheSummary()
		{
			GameRun run = new GameRun(Save(4));
			string output = Play(run, FromMap(4) + "screen\n" + PAUSE
				+ RAIL_DEFENSE_PLAY);
			Assert.Contains("scene RailDefenseScene", output);
			Assert.Contains("rail/cartSprite", output);
			Assert.Contains("background/town4/sky/glow_morning_1", output);
			Paused(output);
			Ended(run, output, 4);
		}

		[Fact]
		public void PuzzleFromTheMapToTheSummary()
		{
			GameRun run = new GameRun(Save(5));
			string output = Play(run, FromMap(5) + "screen\n" + PAUSE + "solve\nwait 6\n" + CONTINUE);
			Assert.Contains("scene PuzzleScene", output);
			Assert.Contains("PuzzleManager/puzzleHead_6/icon", output);
			Paused(output);
			int saved = Ended(run, output, 5);
			// A solved puzzle pays for the time left on top of the base.
			Assert.True(saved > 100 + 10, "puzzle score " + saved);
		}

		[Fact]
		public void Town8sStoneDefenseWithPlanesToTheSummary()
		{
			GameRun run = new GameRun(Save(8, "CurrentTown=8"));
			string output = Play(run, FromMap(8) + "screen\n"
				+ STONE_DEFENSE_PLAY);
			Assert.Contains("scene StoneDefenseScene", output);
			Assert.Contains("town8/g_planeleft", output);
			Assert.Matches("StoneHud/icon \\[[^]]*\\] sprite hud_icon_plane", output);
			Assert.Contains("Parachute(Clone)/sprite", output);
			Ended(run, output, 8);
		}

		[Fact]
		public void Town9sRailDefenseOnWaterToTheSummary()
		{
			GameRun run = new GameRun(Save(9, "CurrentTown=9"));
			string output = Play(run, FromMap(9) + "wait 8\nscreen\n"
				+ RAIL_DEFENSE_PLAY);
			Assert.Contains("scene RailDefenseScene", output);
			Assert.Matches("rail/cartSprite \\[[^]]*\\] sprite cart2", output);
			Assert.Contains("RopeRail(Clone)/rope1", output);
			Assert.Contains("Waves(Clone)/wave", output);
			Assert.Contains("sprite leaves_float", output);
			Assert.Contains("/waterwalk/waterwalk_0", output);
			Ended(run, output, 9);
		}

		[Fact]
		public void WinningTown10sLastLevelLeadsThroughTheEndingAndTheCreditsToTheMainMenu()
		{
			GameRun run = new GameRun(Save(10, "CurrentTown=10"));
			string output = Play(run, FromMap(10) + Repeat(GRAVES + "wait 2\n", 14) + "wait 12\n" + CONTINUE);
			Assert.Contains("scene WhackScene", output);
			Ended(run, output, 10);
			object cutscenes = run.Call("CutSceneManager", "GetInstance");
			Assert.Equal("Town10_End", GameRun.Get(cutscenes, "_currentCutscene"));

			// Skip on the town's closing scene rolls on into the ending, and the ending into the
			// credits, which show only OK; OK returns to the main menu.
			output = run.More("click 128 48\nwait 2\nscreen");
			Assert.Equal("Ending", GameRun.Get(cutscenes, "_currentCutscene"));
			Assert.Contains("scene CutScene", output);
			output = run.More("click 128 48\nwait 2\nscreen");
			Assert.Equal("Credits", GameRun.Get(cutscenes, "_currentCutscene"));
			Assert.Contains("text \"OK\"", output);
			Assert.DoesNotContain("text \"Skip\"", output);
			output = run.More("click 896 48\nwait 2\nscreen");
			Assert.Contains("scene MainMenuScene", output);
		}

		[Fact]
		public void LosingEndsWithTheConsolationCashOnly()
		{
			// Stone defense with no shots: the landings empty the five-point life meter, and the day
			// ends (on the empty meter, or on the 30 s clock when two landings come within the
			// meter's 0.25 s slide) with the score dropped.
			GameRun stone = new GameRun(Save(2));
			string output = Play(stone, FromMap(2) + "wait 32\n" + CONTINUE);
			Assert.Contains("text \"Consolation cash\"", Between(output, "> screen", "> tap /button_continue", true));
			Assert.Equal(10, Ended(stone, output, 2));

			// An unsolved puzzle when the clock runs out scores nothing either.
			GameRun puzzle = new GameRun(Save(5));
			output = Play(puzzle, FromMap(5) + "wait 44\n" + CONTINUE);
			Assert.Contains("sprite stamp_no_bonus", Between(output, "> screen", "> tap /button_continue", true));
			Assert.Equal(10, Ended(puzzle, output, 5));
		}

		[Fact]
		public void RetryAndLeavingFromThePauseMenuKeepNoScore()
		{
			// Retry on the summary plays the level again; nothing is saved.
			GameRun run = new GameRun(Save(4));
			string output = Play(run, FromMap(4) + "wait 34\nscreen\ntap /button_retry \nwait 8\nscreen\n");
			Assert.Contains("GraveSummary/button_retry", Between(output, "> screen", "> tap /button_retry", true));
			string again = After(output, "> tap /button_retry");
			Assert.Contains("scene RailDefenseScene", again);
			Assert.DoesNotContain("GraveSummary/", again);
			Assert.Matches("WhackHud/text_scorevalue \\[[^]]*\\] text \"\\$0\"", again);
			Assert.Equal(0, Score(run, 4));

			// The pause menu's Map asks first, then leaves for the map without the score.
			run = new GameRun(Save(1));
			output = Play(run, FromMap(1) + Repeat(GRAVES + "wait 1\n", 5) + "screen\n"
				+ "tap /button_pause \nwait 1\ntap /button_map \nwait 1\nscreen\ntap /button_ok \nwait 4\nscreen\n");
			Assert.Matches("WhackHud/text_scorevalue \\[[^]]*\\] text \"\\$[1-9]", Between(output, "> screen", "> tap /button_pause"));
			Assert.Contains("ConfirmationWindow/button_ok", Between(output, "> tap /button_map", "> tap /button_ok"));
			Assert.Contains("scene MapScene", After(output, "> tap /button_ok"));
			Assert.Equal(0, Score(run, 1));
		}

		[Fact]
		public void TheGamesTutorialShowsOnTheFirstPlayAndIsSavedAsDoneWhenClosed()
		{
			// Whack pattern, never played: its three pages open over the game, which waits for them.
			GameRun run = new GameRun(GameRun.SaveWithScores(1, LEVEL, GameRun.MAP_TUTORIALS_DONE.Append("GameMode=1").ToArray()));
			string output = Play(run, FromMap(1) + "screen\n" + "tap GraveTutorialWindow/button_right \nwait 1\n"
				+ "tap GraveTutorialWindow/button_right \nwait 1\nscreen\ntap GraveTutorialWindow/button_continue \nwait 1\nscreen\n");
			string[] screens = output.Split("> screen\n");
			Assert.Contains("GraveTutorialWindow/text_instructions", screens[1]);
			Assert.Contains("Zombies pop out of the graves in", screens[1]);
			Assert.Contains("sprite s4-3a", screens[1]);
			Assert.DoesNotContain("GraveTutorialWindow/button_continue", screens[1]);
			Assert.Contains("Every pattern you match pays.", screens[2]);
			Assert.Contains("GraveTutorialWindow/button_continue", screens[2]);
			Assert.DoesNotContain("GraveTutorialWindow/", screens[3]);
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 35));
		}

		[Fact]
		public void TheCrateTutorialShowsWithTheFirstCrateAndIsSavedAsDoneWhenClosed()
		{
			// Whack, crate tutorial not seen: the first zombie whacked leaves a crate, and its page opens.
			GameRun run = new GameRun(GameRun.SaveWithScores(3, LEVEL, GameRun.MAP_TUTORIALS_DONE
				.Concat(GameRun.GRAVE_TUTORIALS_DONE.Where(key => key != "Tutorial_22=1")).Append("GameMode=1").ToArray()));
			string output = Play(run, FromMap(3) + "wait 3.5\ntap Tourist/zombie1[a-c]?/zombie1[a-c]?_0 \nwait 3\n" + "screen\ntap TutorialWindow/continuebg \nwait 1\nscreen\n");
			string[] screens = output.Split("> screen\n");
			Assert.Contains("ZombieManager/powerup_crate/crate/crate_body", screens[1]);
			Assert.Contains("TutorialWindow/text_instructions [550,355 384x96] text \"A mystery crate!", screens[1]);
			Assert.Contains("TutorialWindow/text_continue [646,291 192x32] text \"Tap to close\"", screens[1]);
			Assert.DoesNotContain("TutorialWindow/", screens[2]);
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 22));
		}

		static int Score(GameRun run, int town)
		{
			object profile = GameRun.Call(run.Call("PlayerDataManager", "GetInstance"), "GetActiveProfile");
			return (int)GameRun.Call(profile, "GetScore", town, LEVEL);
		}

		/// <summary>
		/// The summary showed, Continue left the game, and the shown total is the level's best score.
		/// </summary>
		static int Ended(GameRun run, string output, int town)
		{
			string summary = Between(output, "> screen", "> tap /button_continue", true);
			Match total = Regex.Match(summary, "GraveSummary/text_totalvalue \\[[^]]*\\] text \"\\$([0-9,]+)\"");
			Assert.True(total.Success, "no summary:\n" + summary);
			Assert.DoesNotContain("scene " + GameScene(town), After(output, "> tap /button_continue"));
			Assert.Matches("scene (MapScene|CutScene)", After(output, "> tap /button_continue"));
			int saved = Score(run, town);
			Assert.Equal(int.Parse(total.Groups[1].Value.Replace(",", "")), saved);
			Assert.True(saved > 0);
			return saved;
		}

		static void Paused(string output)
		{
			Assert.Contains("PauseWindow/button_resume", Between(output, "> tap /button_pause", "> tap /button_resume"));
		}

		static string GameScene(int town)
		{
			string[] scenes = { "WhackPatternScene", "StoneDefenseScene", "WhackScene", "RailDefenseScene", "PuzzleScene",
				"WhackPatternScene", "PuzzleScene", "StoneDefenseScene", "RailDefenseScene", "WhackScene" };
			return scenes[town - 1];
		}

		/// <summary>A returning player who has passed every level before the sixth of the given town, plus the given keys.</summary>
		static string Save(int town, params string[] keys)
		{
			return GameRun.SaveWithScores(town, LEVEL, GameRun.MAP_TUTORIALS_DONE.Concat(GameRun.GRAVE_TUTORIALS_DONE).Append("GameMode=1").Concat(keys).ToArray());
		}

		/// <summary>From the save's start: the map, the town, its sixth level started.</summary>
		static string FromMap(int town)
		{
			return TO_MAP + "tap town" + town + "/icon \nwait 2\n" + LEVEL_6;
		}

		static string Repeat(string text, int count)
		{
			string result = "";
			for (int i = 0; i < count; i++) result += text;
			return result;
		}

		static string Between(string text, string from, string to, bool last = false)
		{
			int start = last ? -1 : text.IndexOf(from, StringComparison.Ordinal);
			int end = last ? text.LastIndexOf(to, StringComparison.Ordinal) : text.IndexOf(to, start + 1, StringComparison.Ordinal);
			if (last) start = text.LastIndexOf(from, end, StringComparison.Ordinal);
			Assert.True(start >= 0 && end > start, "no \"" + from + "\" before \"" + to + "\"");
			return text.Substring(start, end - start);
		}

		static string After(string text, string from)
		{
			return text.Substring(text.LastIndexOf(from, StringComparison.Ordinal));
		}

		/// <summary>Runs the player on a script whose extra lines look at the screen before acting.</summary>
		static string Play(GameRun run, string script)
		{
			TextWriter old = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				run.Type("Player.Program").GetMethod("Run").Invoke(null,
					new object[] { new string[] { "--save", run.SaveFolder }, new Script(run, script) });
			}
			finally
			{
				Console.SetOut(old);
			}
			return output.ToString();
		}

		/// <summary>
		/// The script's lines, plus lines that read what the screen shows, as a player does:
		/// "tap REGEX [DX DY]" clicks the middle of the first shown thing matching REGEX (moved by
		/// DX, DY pixels), "tapall REGEX" clicks each one, "drag FROM TO" slides the first onto
		/// the second, and "solve" swaps the puzzle heads into place.
		/// </summary>
		sealed class Script : TextReader
		{
			static readonly Regex SHOWN = new Regex("^(.*) \\[(-?\\d+),(-?\\d+) (\\d+)x(\\d+)\\] (.*)$");

			readonly GameRun _run;
			readonly Queue<string> _lines;

			public Script(GameRun run, string script)
			{
				_run = run;
				_lines = new Queue<string>(script.Split('\n'));
			}

			public override string ReadLine()
			{
				if (_lines.Count == 0) return null;
				string line = _lines.Dequeue();
				string[] parts = line.Trim().Split(' ', 2);
				if (parts[0] == "tap" || parts[0] == "tapall" || parts[0] == "drag" || parts[0] == "solve")
					Console.WriteLine("> " + line.Trim());
				switch (parts[0])
				{
					case "tap":
						return Tap(parts[1]);
					case "tapall":
						List<string> clicks = new List<string>();
						foreach (Shown s in Find(parts[1])) clicks.Add(s.Click(0, 0));
						foreach (string other in _lines) clicks.Add(other);
						_lines.Clear();
						foreach (string l in clicks) _lines.Enqueue(l);
						return "# " + line;
					case "drag":
						Drag(parts[1].Split(' '));
						return "# " + line;
					case "solve":
						Solve();
						return "# " + line;
				}
				return line;
			}

			string Tap(string what)
			{
				string[] words = what.Split(' ');
				List<Shown> found = Find(words[0] + " ");
				if (found.Count == 0) return "# nothing to tap: " + what;
				return found[0].Click(words.Length > 2 ? int.Parse(words[1]) : 0, words.Length > 2 ? int.Parse(words[2]) : 0);
			}

			/// <summary>Presses the first thing, slides in steps onto the second and lets go.</summary>
			void Drag(string[] what)
			{
				List<Shown> from = Find(what[0] + " ");
				List<Shown> to = Find(what[1] + " ");
				if (from.Count == 0 || to.Count == 0) return;
				List<string> steps = new List<string>();
				int[] a = from[0].Middle(), b = to[0].Middle();
				steps.Add("down " + a[0] + " " + a[1]);
				for (int i = 1; i <= 6; i++)
					steps.Add("move " + (a[0] + (b[0] - a[0]) * i / 5) + " " + (a[1] + (b[1] - a[1]) * i / 5));
				steps.Add("up " + (a[0] + (b[0] - a[0]) * 6 / 5) + " " + (a[1] + (b[1] - a[1]) * 6 / 5));
				foreach (string other in _lines) steps.Add(other);
				_lines.Clear();
				foreach (string l in steps) _lines.Enqueue(l);
			}

			List<Shown> Find(string pattern)
			{
				StringWriter screen = new StringWriter();
				_run.Type("Player.Program").GetMethod("Screen").Invoke(null, new object[] { screen });
				List<Shown> found = new List<Shown>();
				Regex regex = new Regex(pattern);
				foreach (string l in screen.ToString().Split('\n'))
				{
					Match m = SHOWN.Match(l.TrimEnd('\r'));
					if (m.Success && regex.IsMatch(l)) found.Add(new Shown(m));
				}
				return found;
			}

			/// <summary>
			/// Each head must show the face of the zombie lying under it; a wrong face is brought in
			/// from a later head by swaps with neighbours, first along its row, then up.
			/// </summary>
			void Solve()
			{
				List<Shown> heads = Find("puzzleHead_\\d+/icon ");
				List<Shown> zombies = Find("puzzleHead_\\d+/zombie[0-9abc]+/");
				List<string> face = new List<string>();
				List<string> wanted = new List<string>();
				for (int i = 0; i < heads.Count; i++)
				{
					face.Add(Regex.Match(heads[i].What, "sprite (\\w+?)_").Groups[1].Value);
					string id = Regex.Match(zombies[i].Path, "/zombie(\\w+)/").Groups[1].Value;
					wanted.Add(id == "10" ? id : "0" + id);
				}
				List<string> clicks = new List<string>();
				for (int i = 0; i < face.Count; i++)
				{
					if (face[i] == wanted[i]) continue;
					int j = i + 1;
					while (face[j] != wanted[i] || face[j] == wanted[j]) j++;
					while (j % 3 != i % 3) j = Swap(face, heads, clicks, j, j + (j % 3 > i % 3 ? -1 : 1));
					while (j != i) j = Swap(face, heads, clicks, j, j - 3);
				}
				foreach (string other in _lines) clicks.Add(other);
				_lines.Clear();
				foreach (string l in clicks) _lines.Enqueue(l);
			}

			static int Swap(List<string> face, List<Shown> heads, List<string> clicks, int a, int b)
			{
				string kept = face[a];
				face[a] = face[b];
				face[b] = kept;
				clicks.Add(heads[a].Click(0, 0));
				clicks.Add("wait 0.3");
				clicks.Add(heads[b].Click(0, 0));
				clicks.Add("wait 2");
				return b;
			}
		}

		sealed class Shown
		{
			public readonly string Path;
			public readonly string What;
			readonly int _x, _y, _width, _height;

			public Shown(Match m)
			{
				Path = m.Groups[1].Value;
				_x = int.Parse(m.Groups[2].Value);
				_y = int.Parse(m.Groups[3].Value);
				_width = int.Parse(m.Groups[4].Value);
				_height = int.Parse(m.Groups[5].Value);
				What = m.Groups[6].Value;
			}

			public int[] Middle()
			{
				return new int[] { _x + _width / 2, _y + _height / 2 };
			}

			public string Click(int dx, int dy)
			{
				return "click " + (Middle()[0] + dx) + " " + (Middle()[1] + dy);
			}
		}
	}
}
