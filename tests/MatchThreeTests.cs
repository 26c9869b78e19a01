/*
 * Drives the game through a scripted `GameRun` and checks the match-3 chase and the free bundle's
 * trial end and paywall. Each step sends commands (click, drag, key, wait, screen) and reads back
 * the output. Helpers take button positions only from the most recent screen listing in that
 * output, so every step whose output feeds a later click must end with `screen`. `Menu`, `Map` and
 * `ChaseFromCompass` build on one another to reach the chase through the interface. `StoryChase`
 * reaches it by calling the level scenes' end directly, and `FreeBundle` changes a game setting
 * before the run starts. `Move` reconstructs the board from the listing and searches for a swap
 * that does or does not line up three pieces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The match-3 chase (its two starts, the grid, the mini zombies, its ends, the pause menu) and
	/// the free bundle's end of trial and paywall.
	/// </summary>
	public class MatchThreeTests
	{
		// From a fresh save to the main menu.
		const string MENU = GameRun.TO_MENU;
		// The chase's loading steps and entrance, until the grid takes input.
		const string INTRO = "wait 4\nscreen\n";
		/// <summary>
		/// A fixed click that advances the cutscene. `StoryChase` sends it nine times: eight times
		/// followed by one second each, then once more followed by two seconds and the chase's
		/// entrance.
		/// </summary>
		const string CUTSCENE_NEXT = "click 896 48\n";

		/// <summary>
		/// At the main menu with a profile that has passed every level of towns 1 to `towns`, as
		/// if they had been played, and has seen the map's tutorials (and the chase's, unless not).
		/// </summary>
		static void Menu(GameRun run, int towns, bool chaseTutorialSeen = true)
		{
			// The menu script runs first so that the profile exists when it is fetched and written
			// to.
			run.Play(MENU);
			object profile = run.Profile();
			run.MapTutorialsDone();
			if (chaseTutorialSeen) run.TutorialsDone(GameRun.MATCH_THREE_TUTORIAL_DONE);
			// Each town from 1 gets six levels, numbered 0 to 5, saved at 5000. For example, towns
			// = 3 makes 18 `SaveScore` calls, and towns = 0 makes none.
			for (int town = 1; town <= towns; town++)
				for (int level = 0; level < 6; level++) GameRun.Call(profile, "SaveScore", town, level, 5000);
		}

		/// <summary>From the main menu: Play, a game mode, the world map.</summary>
		static string Map(GameRun run, string mode = "panel_normal")
		{
			// The Play button is clicked at a fixed point; the listing that follows supplies the
			// positions of the mode panel and the OK button.
			string output = run.More("click 512 415\nwait 1\nscreen");
			// Both clicks are computed from the same listing, so the OK button must already be
			// listed before a mode is picked. The six-second wait lets the map load before it is
			// listed.
			return run.More(ClickOn(output, "GameModeWindow/" + mode) + ClickOn(output, "GameModeWindow/button_ok") + "wait 6\nscreen");
		}

		/// <summary>
		/// The chase of a town as the map starts it: the compass, the town's button, Continue on the
		/// town's summary.
		/// </summary>
		static string ChaseFromCompass(GameRun run, int town, string mode = "panel_normal")
		{
			// The compass button's position is read from the map listing that `Map` returns.
			string output = run.More(ClickOn(Map(run, mode), "button_compass") + "wait 1\nscreen");
			output += run.More(ClickOn(output, "CompassWindow/button_town" + town) + "wait 1\nscreen");
			// All three outputs are concatenated, so callers can still see the compass and summary
			// listings. `LastScreen` of the result is the chase after `INTRO`.
			return output + run.More(ClickOn(output, "Match3Summary/button_continue") + "wait 2\n" + INTRO);
		}

		/// <summary>
		/// A new run whose profile has passed towns 1 to `town`, taken into that town's chase
		/// through the compass. Callers continue it with `More`.
		/// </summary>
		internal static GameRun Chase(int town, string mode = "panel_normal")
		{
			GameRun run = new GameRun();
			Menu(run, town);
			ChaseFromCompass(run, town, mode);
			return run;
		}

		/// <summary>
		/// The last level of town 3 ends as the level scenes end it (LevelEnded); the town's closing
		/// cutscene plays and its Continue leads into the chase.
		/// </summary>
		static string StoryChase(GameRun run)
		{
			run.Play(MENU);
			run.TutorialsDone(GameRun.MATCH_THREE_TUTORIAL_DONE);
			// The town and its level are set before the cutscene check, and `LevelEnded(true)`
			// comes last, in the same order the level scenes use to end a level.
			object levels = run.Call("LevelManager", "GetInstance");
			GameRun.Call(levels, "SetTown", 3);
			int[] town = (int[])GameRun.Get(GameRun.Get(levels, "_townData"), "_levelList");
			// The town's last level is the final entry of `_levelList`; for a list of six entries
			// this is index 5.
			GameRun.Call(levels, "SetLevel", town[town.Length - 1]);
			GameRun.Call(levels, "SnycVariables");
			GameRun.Call(run.Call("CutSceneManager", "GetInstance"), "CheckIfLevelHasCutScene");
			GameRun.Call(levels, "LevelEnded", true);
			// After the end of the level, nine clicks step through the closing cutscene, and the
			// chase's loading and entrance follow.
			return run.More("wait 1\nscreen\n" + string.Concat(Enumerable.Repeat(CUTSCENE_NEXT + "wait 1\n", 8)) + CUTSCENE_NEXT + "wait 2\n" + INTRO);
		}

		/// <summary>A fresh start of a free bundle: the game's own bundle setting, set before it starts.</summary>
		static GameRun FreeBundle()
		{
			GameRun run = new GameRun();
			// The bundle enum is looked up by name in the game assembly. It is parsed from its
			// member name and stored before any `Play`, so the game starts with it already set.
			Type bundle = ((System.Reflection.Assembly)run.GetStatic("Player.SceneTable", "Game")).GetType("AndroidBundleType");
			run.SetStatic("GlobalVariables", "ANDROID_TYPE", Enum.Parse(bundle, "GOOGLE_FREE"));
			return run;
		}



		/// <summary>The last screen listing of the output.</summary>
		internal static string LastScreen(string output)
		{
			// An ordinal search finds the last `> screen` command. Everything from there to the
			// end is returned; if no listing exists, the whole output is returned.
			int at = output.LastIndexOf("> screen", StringComparison.Ordinal);
			return at < 0 ? output : output.Substring(at);
		}

		static Match Box(string output, string path)
		{
			// `(^|/)` with Multiline means the path must start a line or follow a slash, so
			// `button_ok` matches `GameModeWindow/button_ok` but not `xbutton_ok`. Groups 2 to 5
			// are x, y, width and height, and the first matching line wins.
			Match m = Regex.Match(LastScreen(output), "(^|/)" + Regex.Escape(path) + @" \[(-?\d+),(-?\d+) (\d+)x(\d+)\]", RegexOptions.Multiline);
			// Failing here prints the last listing, which shows what was actually on screen.
			Assert.True(m.Success, path + " is not shown:\n" + LastScreen(output));
			return m;
		}

		/// <summary>A click on the centre of what the last screen listing shows at that path.</summary>
		internal static string ClickOn(string output, string path)
		{
			Match m = Box(output, path);
			// The centre uses integer halves. For example, `[498,342 100x40]` becomes a click at
			// 548 362.
			int x = int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[4].Value) / 2;
			int y = int.Parse(m.Groups[3].Value) + int.Parse(m.Groups[5].Value) / 2;
			return "click " + x + " " + y + "\n";
		}

		/// <summary>The earnings that a summary's listing shows.</summary>
		static int Earned(string summary)
		{
			// The dollar amount on the `text_totalvalue` line has its commas removed: `"$1,250"`
			// gives 1250.
			return int.Parse(Regex.Match(summary, "text_totalvalue .* text \"\\$([0-9,]+)\"").Groups[1].Value.Replace(",", ""));
		}

		static int Width(string output, string path)
		{
			// Group 4 is the width. For the HP covers, 0 means no damage is shown yet.
			return int.Parse(Box(output, path).Groups[4].Value);
		}

		static int Count(string output, string path)
		{
			// This counts occurrences of the text anywhere in the last listing, not whole lines.
			// `Heroes/minizombie` therefore also counts `Heroes/minizombie2`.
			return Regex.Matches(LastScreen(output), Regex.Escape(path)).Count;
		}

		/// <summary>
		/// A drag of one piece onto its neighbour, read off the last screen listing as a player
		/// looks at the board: one that lines up three of a kind, or (matching false) one that does not.
		/// </summary>
		static string Move(string output, bool matching = true)
		{
			var cells = new Dictionary<(int, int), (string type, int x, int y)>();
			// Only piece lines under `MatchThreeGrid` are read, and group 1 holds the piece type.
			MatchCollection items = Regex.Matches(LastScreen(output), @"MatchThreeGrid/item_(\w+) \[(-?\d+),(-?\d+) (\d+)x(\d+)\]");
			// The smallest x and y become the origin of the grid. If no pieces are listed, nothing
			// is stored and the search below throws.
			int minX = int.MaxValue, minY = int.MaxValue;
			foreach (Match m in items)
			{
				minX = Math.Min(minX, int.Parse(m.Groups[2].Value));
				minY = Math.Min(minY, int.Parse(m.Groups[3].Value));
			}
			// Cells are 46 pixels apart.
			foreach (Match m in items)
			{
				int x = int.Parse(m.Groups[2].Value), y = int.Parse(m.Groups[3].Value), size = int.Parse(m.Groups[4].Value);
				// Adding 23, half the 46-pixel cell step, rounds each position to the nearest
				// cell. With minX 100 and x 192, the column is (92+23)/46 = 2. The key is (row,
				// column), and the value keeps the piece's centre for the drag.
				cells[((y - minY + 23) / 46, (x - minX + 23) / 46)] = (m.Groups[1].Value, x + size / 2, y + size / 2);
			}
			var board = new Dictionary<(int, int), string>();
			foreach (var cell in cells) board[cell.Key] = cell.Value.type;
			foreach ((int, int) a in cells.Keys)
			{
				// Only the right and lower neighbours are tried, so each adjacent pair is tested
				// once.
				foreach ((int, int) b in new[] { (a.Item1, a.Item2 + 1), (a.Item1 + 1, a.Item2) })
				{
					if (!board.ContainsKey(b)) continue;
					// The swap is tried on a copy, so `board` stays unchanged for the next pair.
					var swapped = new Dictionary<(int, int), string>(board);
					swapped[a] = board[b];
					swapped[b] = board[a];
					// `HasRun` checks the whole swapped board. A non-matching move is therefore
					// found only when no run of three exists anywhere after the swap.
					if (HasRun(swapped) != matching) continue;
					// The drag presses on the first piece's centre and moves and releases on its
					// neighbour's centre.
					return string.Format("down {0} {1}\nmove {2} {3}\nup {2} {3}\n", cells[a].x, cells[a].y, cells[b].x, cells[b].y);
				}
			}
			throw new InvalidOperationException("no move on the board:\n" + LastScreen(output));
		}

		static bool HasRun(Dictionary<(int, int), string> board)
		{
			foreach (var cell in board)
			{
				(int r, int c) = cell.Key;
				string t;
				// From each cell it looks two steps right and two steps down. A missing cell or a
				// different type ends the check, and any longer run contains three in a row, so it
				// is caught too.
				if (board.TryGetValue((r, c + 1), out t) && t == cell.Value && board.TryGetValue((r, c + 2), out t) && t == cell.Value) return true;
				if (board.TryGetValue((r + 1, c), out t) && t == cell.Value && board.TryGetValue((r + 2, c), out t) && t == cell.Value) return true;
			}
			return false;
		}

		/// <summary>The board's pieces in the last screen listing.</summary>
		static string Board(string output)
		{
			// Each piece line is kept whole, type and box, so two boards compare equal only if
			// every piece is the same and in the same place.
			return string.Join("\n", Regex.Matches(LastScreen(output), @"MatchThreeGrid/item_.*"));
		}

		/// <summary>Plays matching moves until the round's summary shows.</summary>
		internal static string PlayToSummary(GameRun run, string output)
		{
			// At most 15 matching moves, five seconds apart. If the summary has not shown by then,
			// the output is returned anyway and the caller's asserts report it.
			for (int i = 0; i < 15 && !LastScreen(output).Contains("Match3Summary/"); i++)
			{
				output = run.More(Move(output) + "wait 5\nscreen");
			}
			return output;
		}

		static string Marker(string output)
		{
			// The whole matched text is kept, position included, so any movement of the heroes
			// marker changes it.
			return Box(output, "MatchThreeTrack/heroes").Value;
		}

		[Fact]
		public void TheChaseStartsAfterTheTownsClosingCutscene()
		{
			GameRun run = new GameRun();
			string output = StoryChase(run);

			Assert.Contains("scene CutScene", output);
			Assert.Contains("Otto: The shop is quiet", output);
			string chase = LastScreen(output);
			Assert.Contains("scene MatchThreeScene", chase);
			Assert.Contains("Heroes/idle", chase);
			Assert.Contains("GraveManiac/idle", chase);
			Assert.Equal(64, Count(chase, "MatchThreeGrid/item_"));
			Assert.Equal(3, GameRun.Get(run.Call("LevelManager", "GetInstance"), "_townID"));
		}

		[Fact]
		public void TheChaseStartsFromTheMapsCompass()
		{
			GameRun run = new GameRun();
			Menu(run, 3);
			string output = ChaseFromCompass(run, 3);

			Assert.Contains("CompassWindow/button_town3", output);
			Assert.DoesNotContain("CompassWindow/button_town4", output);
			Assert.Contains("Match3Summary/button_continue", output);
			string chase = LastScreen(output);
			Assert.Contains("scene MatchThreeScene", chase);
			Assert.Contains("Heroes/idle", chase);
			Assert.Equal(64, Count(chase, "MatchThreeGrid/item_"));
			Assert.Equal(3, GameRun.Get(run.Call("LevelManager", "GetInstance"), "_townID"));
		}

		[Fact]
		public void TheFirstChaseShowsItsTutorialAndSavesItAsDoneWhenClosed()
		{
			GameRun run = new GameRun();
			Menu(run, 3, false);
			string output = ChaseFromCompass(run, 3);
			Assert.Contains("GraveTutorialWindow/text_instructions", LastScreen(output));
			Assert.Contains("sprite match1", LastScreen(output));

			output = run.More(ClickOn(output, "GraveTutorialWindow/button_right") + "wait 1\nscreen");
			output = run.More(ClickOn(output, "GraveTutorialWindow/button_right") + "wait 1\nscreen");
			Assert.Contains("sprite match3", LastScreen(output));
			output = run.More(ClickOn(output, "GraveTutorialWindow/button_continue") + INTRO);
			Assert.DoesNotContain("GraveTutorialWindow/", LastScreen(output));
			Assert.Equal(64, Count(output, "MatchThreeGrid/item_"));
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 16));
		}

		[Fact]
		public void ASwapThatLinesUpThreeThrowsAtTheManiacAndOneThatDoesNotGoesBack()
		{
			GameRun run = Chase(3);
			string output = run.More("screen");
			string before = Board(output);

			output = run.More(Move(output, false) + "wait 1\nscreen");
			// A swap that does not match must leave every piece where it was after one second,
			// with nothing thrown.
			Assert.Equal(before, Board(output));
			Assert.DoesNotContain("Projectile_", LastScreen(output));

			output = run.More(Move(output) + "wait 0.2\nscreen");
			Assert.Contains("Projectile_1/sprite", LastScreen(output));
			// 0.2 seconds after a match the projectile is flying but the maniac's bar cover is
			// still 0 wide; one second later it has grown.
			Assert.Equal(0, Width(output, "ManiacHP/hp_cover"));
			output = run.More("wait 1\nscreen");
			Assert.True(Width(output, "ManiacHP/hp_cover") > 0, "the maniac was not hit");
			// The grid still lists 64 pieces, so the matched pieces have been replaced.
			Assert.Equal(64, Count(output, "MatchThreeGrid/item_"));
		}

		[Fact]
		public void BeatingTheManiacSavesTheTownsScore()
		{
			GameRun run = Chase(3);
			string output = PlayToSummary(run, run.More("screen"));
			string summary = LastScreen(output);
			Assert.Contains("text \"Goal: beat the maniac!\"", summary);
			Assert.Contains("Match3Summary/result_success", summary);
			Assert.DoesNotContain("Match3Summary/result_failed", summary);
			Assert.Contains("GraveManiac/lose", summary);
			int score = Earned(summary);
			Assert.True(score >= 1000);

			output = run.More(ClickOn(output, "Match3Summary/button_continue") + "wait 2\nscreen");
			Assert.Contains("scene MapScene", output);
			// The amount the summary showed is the amount saved for town 3 once Continue returns
			// to the map.
			Assert.Equal(score, GameRun.Call(run.Profile(), "GetMatchThreeScore", 3));
		}

		[Fact]
		public void TheChaseByPlaneAgainstTheFlyingManiacSavesTheTownsScore()
		{
			GameRun run = Chase(8);
			string output = run.More("screen");
			string chase = LastScreen(output);
			// `[^]]*` skips over the box coordinates between the path and the sprite name.
			Assert.Matches("Heroes/idle \\[[^]]*\\] sprite plane_idle", chase);
			Assert.Matches("GraveManiac/idle \\[[^]]*\\] sprite maniacflying_idle", chase);
			Assert.Contains("MovingBackgrounds/cloud1", chase);
			Assert.Contains("text \"Our plane\"", chase);

			output = PlayToSummary(run, output);
			Assert.Contains("Match3Summary/result_success", LastScreen(output));
			int score = Earned(LastScreen(output));
			run.More(ClickOn(output, "Match3Summary/button_continue") + "wait 2");
			Assert.Equal(score, GameRun.Call(run.Profile(), "GetMatchThreeScore", 8));
		}

		[Fact]
		public void TheHeroesEscapeAtTheFinishLineOrTheManiacCatchesThem()
		{
			GameRun escape = Chase(4);
			// Matches keep the maniac back until the wagon has covered the distance.
			string output = escape.More("screen");
			// Eight matching moves five seconds apart, then twenty seconds more with no input,
			// until the escape summary shows.
			for (int i = 0; i < 8; i++) output = escape.More(Move(output) + "wait 5\nscreen");
			output = escape.More("wait 20\nscreen");
			Assert.Contains("text \"Goal: escape the maniac!\"", LastScreen(output));
			Assert.Contains("Match3Summary/result_success", LastScreen(output));
			Assert.Contains("Heroes/win", LastScreen(output));

			GameRun caught = Chase(3);
			// Without any moves, the heroes' bar cover grows within twenty seconds, and forty more
			// seconds end the round with $0.
			output = caught.More("wait 20\nscreen");
			Assert.True(Width(output, "HeroesHP/hp_cover") > 0, "the maniac did not reach the heroes");
			output = caught.More("wait 40\nscreen");
			string summary = LastScreen(output);
			Assert.Contains("Match3Summary/result_failed", summary);
			Assert.Contains("text \"$0\"", summary);
			Assert.Contains("Heroes/lose", summary);
			Assert.Contains("GraveManiac/win", summary);
		}

		[Fact]
		public void MiniZombiesDefendTheManiacAndAttackTheHeroes()
		{
			GameRun run = Chase(3, "panel_loca");
			// In this mode a defending mini zombie is listed by 3.2 seconds.
			string output = run.More("wait 3.2\nscreen");
			Assert.Contains("GraveManiac/minizombie1", LastScreen(output));

			// The defender takes a hit in the maniac's place and drops off.
			output = run.More(Move(output) + "wait 1.5\nscreen");
			Assert.DoesNotContain("GraveManiac/minizombie1", LastScreen(output));
			Assert.True(Width(output, "ManiacHP/hp_cover") < 200, "the maniac is down");

			// Zombies that climb onto the vehicle hurt the heroes until matches knock them off.
			output = run.More("wait 11\nscreen");
			// The number of attackers before the move is the reference the knock-off is measured
			// against.
			int attackers = Count(output, "Heroes/minizombie");
			Assert.True(attackers > 0, "no zombie attacks");
			Assert.True(Width(output, "HeroesHP/hp_cover") > 0, "the attacking zombie did no damage");
			output = run.More(Move(output) + "wait 1\nscreen");
			Assert.True(Count(output, "Heroes/minizombie") < attackers, "no attacker was knocked off");
		}

		[Fact]
		public void ThePauseMenuStopsTheChaseAndLeavesIt()
		{
			GameRun run = Chase(3);
			string output = run.More("screen");
			output = run.More(ClickOn(output, "MatchThreeHud/button_pause") + "wait 1\nscreen");
			Assert.Contains("text \"Paused\"", LastScreen(output));
			// The marker is the same after two paused seconds and different after two resumed
			// ones.
			string marker = Marker(output);
			output = run.More("wait 2\nscreen");
			Assert.Equal(marker, Marker(output));

			output = run.More(ClickOn(output, "PauseWindow/button_resume") + "wait 2\nscreen");
			Assert.DoesNotContain("text \"Paused\"", LastScreen(output));
			Assert.Contains("MatchThreeHud/button_pause", LastScreen(output));
			Assert.NotEqual(marker, Marker(output));

			// The Escape key opens the same pause window as the HUD button.
			output = run.More("key Escape\nwait 1\nscreen");
			output = run.More(ClickOn(output, "PauseWindow/button_menu") + "wait 1\nscreen");
			Assert.Contains("Leave this round?", LastScreen(output));
			output = run.More(ClickOn(output, "ConfirmationWindow/button_ok") + "wait 2\nscreen");
			Assert.Contains("scene MainMenuScene", LastScreen(output));
		}

		[Fact]
		public void ContinueAfterTheStoryChaseEndsTheTrialOfAFreeBundle()
		{
			GameRun run = FreeBundle();
			string output = PlayToSummary(run, StoryChase(run));
			Assert.Contains("text \"Goal: beat the maniac!\"", LastScreen(output));

			output = run.More(ClickOn(output, "Match3Summary/button_continue") + "wait 2\nscreen");
			string menu = LastScreen(output);
			Assert.Contains("scene MainMenuScene", menu);
			Assert.Contains("Paywall(Clone)/text_title", menu);
			Assert.Contains("mainmenuUI(Clone)/button_unlock", menu);
			// The event appears in the run's log output, not in the screen listing, so the whole
			// output is searched.
			Assert.Contains("ReportEvent(purchase_shown_FREEMIUM_END)", output);
		}

		[Fact]
		public void ThePaywallsUnlockAsksTheStoreAndTheGameStaysLocked()
		{
			GameRun run = FreeBundle();
			string output = run.Play(MENU + "screen");
			output = run.More(ClickOn(output, "mainmenuUI(Clone)/button_unlock") + "wait 1\nscreen");
			Assert.Contains("Paywall(Clone)/text_title", LastScreen(output));

			output = run.More(ClickOn(output, "Paywall(Clone)/center_objects/button_unlock") + "wait 1\nscreen");
			// The store call appears in the log, but both unlock flags stay false, and the unlock
			// button remains on the menu.
			Assert.Contains("VelrivexOnlyActivity.getInstance().purchaseGoogle()", output);
			Assert.DoesNotContain("Paywall(Clone)", LastScreen(output));
			Assert.Contains("mainmenuUI(Clone)/button_unlock", LastScreen(output));
			Assert.False((bool)run.GetStatic("GlobalVariables", "IS_UNLOCKED"));
			Assert.False((bool)run.GetStatic("GlobalVariables", "IS_FULL_VERSION"));
		}

		[Fact]
		public void ThePaywallRestoresThroughTheStoreAndCloses()
		{
			GameRun run = FreeBundle();
			string output = run.Play(MENU + "screen");
			output = run.More(ClickOn(output, "mainmenuUI(Clone)/button_unlock") + "wait 1\nscreen");

			// A release in the paywall's bottom-left corner asks the store again.
			output = run.More("click 100 60\nwait 1\nscreen");
			Assert.Contains("checkStatus()", output);
			Assert.Contains("Paywall(Clone)/text_title", LastScreen(output));
			Assert.False((bool)run.GetStatic("GlobalVariables", "IS_UNLOCKED"));

			output = run.More(ClickOn(output, "Paywall(Clone)/button_close") + "wait 1\nscreen");
			Assert.DoesNotContain("Paywall(Clone)", LastScreen(output));
			Assert.Contains("mainmenuUI(Clone)/button_unlock", LastScreen(output));
		}

		[Fact]
		public void TownsAboveTheFreeLimitStayLockedOnTheMap()
		{
			GameRun full = new GameRun();
			Menu(full, 3);
			Assert.Contains("sprite town4_unlocked", Map(full));

			GameRun run = FreeBundle();
			Menu(run, 3);
			string output = Map(run);
			Assert.Contains("sprite town3_unlocked", LastScreen(output));
			Assert.Contains("sprite town4_locked", LastScreen(output));

			output = run.More(ClickOn(output, "town4/icon") + "wait 2\nscreen");
			Assert.DoesNotContain("FocusedTown4(Clone)/level_1", LastScreen(output));
			output = run.More(ClickOn(output, "town3/icon") + "wait 2\nscreen");
			Assert.Contains("FocusedTown3(Clone)/level_1", LastScreen(output));
		}

		[Fact]
		public void AnInAppCompletedMessageUnlocksTheGame()
		{
			GameRun run = FreeBundle();
			Menu(run, 3);
			Assert.Contains("mainmenuUI(Clone)/button_unlock", run.More("screen"));

			// What the store's native side sends once a purchase has gone through.
			object listener = GameRun.Get(run.Call("AppManager", "GetInstance"), "_externListener");
			GameRun.Call(listener, "ProcessInAppMessage", "Purchase Completed");
			string output = run.More("wait 1\nscreen");
			Assert.DoesNotContain("mainmenuUI(Clone)/button_unlock", LastScreen(output));
			// The purchase is also written to the save folder's app-data file, and after it the
			// map lists town 4 as unlocked.
			Assert.Contains("key=\"purchased\" value=\"1\"", File.ReadAllText(Path.Combine(run.SaveFolder, "GM2AppData.xml")));
			Assert.Contains("sprite town4_unlocked", Map(run));
		}
	}
}
