using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The match-3 chase (its starts, the grid, the mini zombies, the ends, the pause menu) and the
	/// free bundle's end of trial and paywall.
	/// </summary>
	public class MatchThreeTests
	{
		// From a fresh save to the main menu.
		const string MENU = "wait 1\nwait 4.5\nclick 896 48\nwait 1\nclick 896 48\nwait 2\n";
		// The loading steps and the entrance, until the grid takes input.
		const string INTRO = "wait 4\nscreen\n";
		const string PAUSE_BUTTON = "973 58";
		const string CONTINUE = "click 646 230\n";
		const string CUTSCENE_NEXT = "click 896 48\n";
		const string MAIN_MENU_UNLOCK = "click 781 288\n";
		const string PAYWALL_UNLOCK = "click 512 288\n";
		const string PAYWALL_CLOSE = "click 800 576\n";
		// A release in the paywall's top-left corner asks the store again.
		const string PAYWALL_RESTORE = "click 100 60\n";

		/// <summary>The chase as `--scene MatchThreeScene` starts it, in the given town.</summary>
		static GameRun Chase(int town, string gameMode = null)
		{
			GameRun run = new GameRun();
			run.Play("", "--scene", "MatchThreeScene");
			object levels = run.Call("LevelManager", "GetInstance");
			GameRun.Call(levels, "SetTown", town);
			GameRun.Set(levels, "_townID", town);
			if (gameMode != null) GameRun.Set(Profile(run), "_gameMode", Enum.Parse(run.Type("GameMode"), gameMode));
			return run;
		}

		/// <summary>A fresh start of a free bundle: the game's own bundle setting, before it starts.</summary>
		static GameRun FreeBundle()
		{
			GameRun run = new GameRun();
			Type bundle = ((System.Reflection.Assembly)run.GetStatic("Player.SceneTable", "Game")).GetType("AndroidBundleType");
			run.SetStatic("GlobalVariables", "ANDROID_TYPE", Enum.Parse(bundle, "GOOGLE_FREE"));
			return run;
		}

		static object Profile(GameRun run)
		{
			return GameRun.Call(run.Call("PlayerDataManager", "GetInstance"), "GetActiveProfile");
		}

		/// <summary>Runs more script lines in the game that is running now; returns what it printed.</summary>
		static string More(GameRun run, string script)
		{
			TextWriter old = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				foreach (string raw in script.Split('\n'))
				{
					string line = raw.Trim();
					if (line.Length == 0) continue;
					output.WriteLine("> " + line);
					run.Call("Player.Program", "Command", line);
				}
			}
			finally
			{
				Console.SetOut(old);
			}
			return output.ToString();
		}

		/// <summary>The last screen listing of the output.</summary>
		static string LastScreen(string output)
		{
			int at = output.LastIndexOf("> screen", StringComparison.Ordinal);
			return at < 0 ? output : output.Substring(at);
		}

		/// <summary>
		/// A drag of one piece onto its neighbour, read off the last screen listing as a player would
		/// look at the board: one that lines up three of a kind, or (matching false) one that does not.
		/// </summary>
		static string Move(string output, bool matching = true)
		{
			Dictionary<(int, int), (string type, int x, int y)> cells = new Dictionary<(int, int), (string, int, int)>();
			MatchCollection items = Regex.Matches(LastScreen(output), @"MatchThreeGrid/item_(\w+) \[(-?\d+),(-?\d+) (\d+)x(\d+)\]");
			int minX = int.MaxValue, minY = int.MaxValue;
			foreach (Match m in items)
			{
				minX = Math.Min(minX, int.Parse(m.Groups[2].Value));
				minY = Math.Min(minY, int.Parse(m.Groups[3].Value));
			}
			foreach (Match m in items)
			{
				int x = int.Parse(m.Groups[2].Value), y = int.Parse(m.Groups[3].Value), size = int.Parse(m.Groups[4].Value);
				cells[((int)Math.Round((y - minY) / 46.0), (int)Math.Round((x - minX) / 46.0))] = (m.Groups[1].Value, x + size / 2, y + size / 2);
			}
			Dictionary<(int, int), string> board = new Dictionary<(int, int), string>();
			foreach (var cell in cells) board[cell.Key] = cell.Value.type;
			foreach ((int, int) a in cells.Keys)
			{
				foreach ((int, int) b in new[] { (a.Item1, a.Item2 + 1), (a.Item1 + 1, a.Item2) })
				{
					if (!board.ContainsKey(b)) continue;
					Dictionary<(int, int), string> swapped = new Dictionary<(int, int), string>(board);
					swapped[a] = board[b];
					swapped[b] = board[a];
					if (HasRun(swapped) != matching) continue;
					return string.Format("down {0} {1}\nmove {2} {3}\nup {2} {3}\n", cells[a].x, cells[a].y, cells[b].x, cells[b].y);
				}
			}
			throw new InvalidOperationException("no move on the board:\n" + output);
		}

		static bool HasRun(Dictionary<(int, int), string> board)
		{
			foreach (var cell in board)
			{
				(int r, int c) = cell.Key;
				string t;
				if (board.TryGetValue((r, c + 1), out t) && t == cell.Value && board.TryGetValue((r, c + 2), out t) && t == cell.Value) return true;
				if (board.TryGetValue((r + 1, c), out t) && t == cell.Value && board.TryGetValue((r + 2, c), out t) && t == cell.Value) return true;
			}
			return false;
		}

		/// <summary>Plays matching moves until the round's summary shows.</summary>
		static string PlayToSummary(GameRun run, string output)
		{
			for (int i = 0; i < 12 && !LastScreen(output).Contains("Match3Summary/"); i++)
			{
				output = More(run, Move(output) + "wait 4\nscreen");
			}
			return output;
		}

		/// <summary>The board's pieces in the last screen listing.</summary>
		static string Board(string output)
		{
			return string.Join("\n", Regex.Matches(LastScreen(output), @"MatchThreeGrid/item_.*"));
		}

		/// <summary>The width in pixels of a shown object, from the last screen listing.</summary>
		static int Width(string output, string path)
		{
			Match m = Regex.Match(LastScreen(output), Regex.Escape(path) + @" \[-?\d+,-?\d+ (\d+)x");
			Assert.True(m.Success, path + " is not shown:\n" + LastScreen(output));
			return int.Parse(m.Groups[1].Value);
		}

		/// <summary>
		/// The last level of town 3 ends as the level scenes end it; the town's closing cutscene
		/// plays and its Continue leads into the chase.
		/// </summary>
		static string StoryChase(GameRun run)
		{
			run.Play(MENU);
			object levels = run.Call("LevelManager", "GetInstance");
			GameRun.Call(levels, "SetTown", 3);
			GameRun.Call(levels, "SetLevel", 18);
			GameRun.Call(levels, "SnycVariables");
			GameRun.Call(run.Call("CutSceneManager", "GetInstance"), "CheckIfLevelHasCutScene");
			GameRun.Call(levels, "LevelEnded", true);
			return More(run, "wait 1\nscreen\n" + CUTSCENE_NEXT + "wait 1\n" + CUTSCENE_NEXT + "wait 2\n" + INTRO);
		}

		[Fact]
		public void ChaseStartsAfterTheTownsClosingCutscene()
		{
			GameRun run = new GameRun();
			string output = StoryChase(run);

			Assert.Contains("scene CutScene", output);
			Assert.Contains("someone is running \noff with a wagon", output);
			string chase = LastScreen(output);
			Assert.Contains("scene MatchThreeScene", chase);
			Assert.Contains("Heroes/idle", chase);
			Assert.Contains("GraveManiac/idle", chase);
			Assert.Equal(64, Regex.Matches(chase, "MatchThreeGrid/item_").Count);
			Assert.Equal(3, GameRun.Get(run.Call("LevelManager", "GetInstance"), "_townID"));
		}

		[Fact]
		public void ASwapThatLinesUpThreeThrowsAtTheManiacAndOneThatDoesNotGoesBack()
		{
			GameRun run = Chase(3);
			string output = More(run, INTRO);
			string before = LastScreen(output);

			output = More(run, Move(output, false) + "wait 1\nscreen");
			Assert.Equal(Board(before), Board(output));
			Assert.DoesNotContain("Projectile_", LastScreen(output));

			output = More(run, Move(output) + "wait 0.2\nscreen");
			Assert.Contains("Projectile_1/sprite", LastScreen(output));
			Assert.Equal(0, Width(output, "ManiacHP/hp_cover"));
			output = More(run, "wait 1\nscreen");
			Assert.True(Width(output, "ManiacHP/hp_cover") > 0, "the maniac was not hit");
			Assert.Equal(64, Regex.Matches(LastScreen(output), "MatchThreeGrid/item_").Count);
		}

		[Fact]
		public void BeatingTheManiacSavesTheTownsScore()
		{
			GameRun run = Chase(3);
			string output = PlayToSummary(run, More(run, INTRO));
			string summary = LastScreen(output);
			Assert.Contains("text \"You beat the maniac!\"", summary);
			Assert.Contains("Match3Summary/result_success", summary);
			Assert.DoesNotContain("Match3Summary/result_failed", summary);
			Assert.Contains("GraveManiac/lose", summary);
			int score = int.Parse(Regex.Match(summary, "text_totalvalue .* text \"\\$([0-9,]+)\"").Groups[1].Value.Replace(",", ""));
			Assert.True(score >= 300);

			output = More(run, CONTINUE + "wait 2\nscreen");
			Assert.Contains("scene MapScene", output);
			Assert.Equal(score, GameRun.Call(Profile(run), "GetMatchThreeScore", 3));
		}

		[Fact]
		public void TheHeroesEscapeAtTheFinishLineOrTheManiacCatchesThem()
		{
			GameRun escape = Chase(4);
			string output = More(escape, INTRO + "wait 12\nscreen");
			Assert.Contains("text \"You escaped the maniac!\"", output);
			Assert.Contains("Match3Summary/result_success", LastScreen(output));
			Assert.Contains("Heroes/win", LastScreen(output));

			GameRun caught = Chase(3);
			output = More(caught, INTRO + "wait 20\nscreen");
			Assert.True(Width(output, "HeroesHP/hp_cover") > 0, "the maniac did not reach the heroes");
			output = More(caught, "wait 40\nscreen");
			string summary = LastScreen(output);
			Assert.Contains("Match3Summary/result_failed", summary);
			Assert.Contains("text_totalvalue", summary);
			Assert.Contains("\"$0\"", summary);
			Assert.Contains("Heroes/lose", summary);
			Assert.Contains("GraveManiac/win", summary);
		}

		[Fact]
		public void MiniZombiesDefendTheManiacAndAttackTheHeroes()
		{
			GameRun run = Chase(3, "LOCA");
			string output = More(run, INTRO + "wait 3.2\nscreen");
			Assert.Contains("GraveManiac/minizombie1", LastScreen(output));

			// The defender takes the first hit in the maniac's place and drops off.
			output = More(run, Move(output) + "wait 1.5\nscreen");
			Assert.DoesNotContain("GraveManiac/minizombie1", LastScreen(output));
			Assert.Contains("GraveManiac/idle", LastScreen(output));

			// A zombie that climbs onto the vehicle hurts the heroes until a match knocks it off.
			output = More(run, "wait 8\nscreen");
			Assert.Contains("Heroes/minizombie", LastScreen(output));
			Assert.True(Width(output, "HeroesHP/hp_cover") > 0, "the attacking zombie did no damage");
			int attackers = Regex.Matches(LastScreen(output), "Heroes/minizombie").Count;
			output = More(run, Move(output) + "wait 1\nscreen");
			Assert.Equal(attackers - 1, Regex.Matches(LastScreen(output), "Heroes/minizombie").Count);
		}

		[Fact]
		public void ThePauseMenuStopsTheChaseAndLeavesIt()
		{
			GameRun run = Chase(3);
			string output = More(run, INTRO + "click " + PAUSE_BUTTON + "\nwait 1\nscreen\nwait 2\nscreen");
			string paused = LastScreen(output);
			Assert.Contains("text \"Paused\"", paused);
			string marker = Regex.Match(paused, @"MatchThreeTrack/heroes \[\d+").Value;
			Assert.Contains(marker, LastScreen(output.Substring(0, output.LastIndexOf("> screen", StringComparison.Ordinal))));

			output = More(run, "click 512 499\nwait 2\nscreen");
			Assert.DoesNotContain("text \"Paused\"", LastScreen(output));
			Assert.Contains("MatchThreeHud/button_pause", LastScreen(output));
			Assert.DoesNotContain(marker, LastScreen(output));

			output = More(run, "key Escape\nwait 1\nclick 512 223\nwait 1\nscreen\nclick 378 250\nwait 2\nscreen");
			Assert.Contains("Leave this round?", output);
			Assert.Contains("scene MainMenuScene", LastScreen(output));
		}

		[Fact]
		public void ContinueAfterTheStoryChaseEndsTheTrialOfAFreeBundle()
		{
			GameRun run = FreeBundle();
			string output = PlayToSummary(run, StoryChase(run));
			Assert.Contains("text \"You beat the maniac!\"", LastScreen(output));

			output = More(run, CONTINUE + "wait 2\nscreen");
			string menu = LastScreen(output);
			Assert.Contains("scene MainMenuScene", menu);
			Assert.Contains("text \"Unlock the Full Game\"", menu);
			Assert.Contains("mainmenuUI(Clone)/button_unlock", menu);
			Assert.Contains("ReportEvent(purchase_shown_FREEMIUM_END)", output);
		}

		[Fact]
		public void ThePaywallsUnlockAsksTheStoreAndTheGameStaysLocked()
		{
			GameRun run = FreeBundle();
			string output = run.Play(MENU + MAIN_MENU_UNLOCK + "wait 1\nscreen");
			Assert.Contains("text \"Unlock the Full Game\"", LastScreen(output));

			output = More(run, PAYWALL_UNLOCK + "wait 1\nscreen");
			Assert.Contains("AndroidJava: com.aninogames.unity.VelrivexOnlyActivity.getInstance().purchaseGoogle()", output);
			Assert.DoesNotContain("Unlock the Full Game", LastScreen(output));
			Assert.Contains("mainmenuUI(Clone)/button_unlock", LastScreen(output));
			Assert.False((bool)run.GetStatic("GlobalVariables", "IS_UNLOCKED"));
			Assert.False((bool)run.GetStatic("GlobalVariables", "IS_FULL_VERSION"));
		}

		[Fact]
		public void ThePaywallRestoresThroughTheStoreAndCloses()
		{
			GameRun run = FreeBundle();
			string output = run.Play(MENU + MAIN_MENU_UNLOCK + "wait 1\n" + PAYWALL_RESTORE + "wait 1\nscreen");
			Assert.Contains("checkStatus()", output.Substring(output.IndexOf("> " + PAYWALL_RESTORE.Trim(), StringComparison.Ordinal)));
			Assert.Contains("text \"Unlock the Full Game\"", LastScreen(output));
			Assert.False((bool)run.GetStatic("GlobalVariables", "IS_UNLOCKED"));

			output = More(run, PAYWALL_CLOSE + "wait 1\nscreen");
			Assert.DoesNotContain("Unlock the Full Game", LastScreen(output));
			Assert.Contains("mainmenuUI(Clone)/button_unlock", LastScreen(output));
		}

		[Fact]
		public void TownsAboveTheFreeLimitStayLockedOnTheMap()
		{
			GameRun run = FreeBundle();
			run.Play(MENU);
			object profile = Profile(run);
			for (int town = 1; town <= 3; town++)
				for (int level = 0; level < 6; level++) GameRun.Call(profile, "SaveScore", town, level, 5000);
			string output = More(run, "click 512 415\nwait 1\nclick 378 192\nwait 6\nscreen");
			string map = LastScreen(output);
			Assert.Contains("scene MapScene", map);
			Assert.Contains("town3/icon [486,166 128x128] sprite town3_unlocked", map);
			Assert.Contains("town4/icon [813,224 128x128] sprite town4_locked", map);

			output = More(run, "click 877 288\nwait 2\nscreen");
			Assert.DoesNotContain("FocusedTown4(Clone)/level_1", LastScreen(output));
		}

		[Fact]
		public void AnInAppCompletedMessageUnlocksTheGame()
		{
			GameRun run = FreeBundle();
			string output = run.Play(MENU + "screen");
			Assert.Contains("mainmenuUI(Clone)/button_unlock", LastScreen(output));

			// What the store's native side sends once a purchase goes through.
			object listener = GameRun.Get(run.Call("AppManager", "GetInstance"), "_externListener");
			GameRun.Call(listener, "ProcessInAppMessage", "Purchase Completed");
			output = More(run, "wait 1\nscreen");
			Assert.DoesNotContain("mainmenuUI(Clone)/button_unlock", LastScreen(output));
			Assert.True((bool)run.GetStatic("GlobalVariables", "IS_UNLOCKED"));
			Assert.Contains("purchased", File.ReadAllText(Path.Combine(run.SaveFolder, "GM2AppData.xml")));
		}
	}
}
