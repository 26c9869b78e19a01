using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The world map: towns, medals from saved scores, level selection and start, the summary of a
	/// played level, Escape, and the show of a newly opened level or town.
	/// </summary>
	public class MapTests
	{
		// From a fresh save: intro, main menu, Play, game mode OK, map loaded with its tutorial.
		const string NEW_PROFILE_TO_MAP_TUTORIAL = GameRun.TO_MENU
			+ "click 512 415\nwait 1\nclick 378 192\nwait 3\n";
		// The same with the map tutorial skipped.
		const string NEW_PROFILE_TO_MAP = NEW_PROFILE_TO_MAP_TUTORIAL + GameRun.CLOSE_MAP_TUTORIAL;
		// A later start on a profile that has its game mode: the intro runs out, then Play.
		const string SAVED_TO_MAP = GameRun.SAVED_TO_MAP;
		const string TOWN_1 = "click 282 422\nwait 1\n";
		const string TOWN_2 = "click 723 499\nwait 1\n";
		const string LEVEL_1 = "click 166 346\nwait 2\n";
		const string LEVEL_2 = "click 282 346\nwait 2\n";
		const string LEVEL_6 = "click 800 346\nwait 2\n";
		const string SUMMARY_RETRY = "click 378 211\nwait 2\n";
		const string GRAVE_SUMMARY_PLAY = "click 646 230\nwait 2\n";
		// Town 1's first level opens with its story scene; Skip goes on to the level.
		const string SKIP_CUTSCENE = "click 128 48\nwait 2\n";
		// A tap on a tutorial page away from its Skip button; a drag that turns the globe.
		const string TUTORIAL_TAP = "click 512 560\nwait 1\n";
		const string TURN_GLOBE = "down 600 400\nmove 560 400\nup 560 400\nwait 1\n";
		const string COMPASS = "click 954 69\nwait 2\n";
		const string AWARDS = "click 954 699\nwait 3\n";

		// Town 1 complete: gold, bronze on the next four, and the graveyard played.
		static readonly int[] TOWN_1_SCORES = { 800, 450, 500, 600, 700, 50 };

		[Fact]
		public void TownOneFirstLevelStartsTheInterior()
		{
			GameRun run = new GameRun();
			string output = run.Play(NEW_PROFILE_TO_MAP + "screen\n" + TOWN_1 + "screen\n" + LEVEL_1 + SKIP_CUTSCENE + "screen\n");
			string map = Between(output, "> screen", "> click 282 422");
			Assert.Contains("scene MapScene", map);
			Assert.Contains("MapTowns(Clone)/town1/icon", map);
			Assert.Contains("sprite town2_locked", map);
			Assert.Contains("MapButtons(Clone)/navigator/bg", map);
			Assert.DoesNotContain("MapButtons(Clone)/button_compass", map);

			string focused = Between(output, "> click 282 422", "> click 166 346");
			Shows(focused, "FocusedTown1(Clone)/level_1", "sprite normal_unlocked");
			Shows(focused, "FocusedTown1(Clone)/level_2", "sprite normal_locked");
			Assert.Contains("text \"Town 1\"", focused);
			Assert.Contains("scene InteriorScene", After(output, "> click 128 48"));
		}

		[Fact]
		public void LockedTownAndLevelDoNotStart()
		{
			GameRun run = new GameRun();
			string output = run.Play(NEW_PROFILE_TO_MAP + TOWN_2 + "screen\n" + TOWN_1 + LEVEL_2 + "screen\n");
			Assert.DoesNotContain("FocusedTown2(Clone)/bg", Between(output, "> click 723 499", "> click 282 422"));
			string last = After(output, "> click 282 346");
			Assert.Contains("scene MapScene", last);
			Assert.DoesNotContain("scene InteriorScene", output);
			// The selection stays on level 1.
			Assert.Contains("LevelSelected(Clone) [94,", last);
			Assert.Equal(1, (int)GameRun.Get(run.Profile(), "_highestTown"));
			Assert.Equal(0, (int)GameRun.Get(run.Profile(), "_highestLevelIndex"));
		}

		[Fact]
		public void SavedScoresShowMedalsAndOpenTownTwo()
		{
			GameRun run = new GameRun(SaveWithTownOne());
			string output = run.Play(SAVED_TO_MAP + "screen\n" + TOWN_1 + "screen\nkey Escape\nwait 1\n" + TOWN_2 + "screen\n");
			string map = Between(output, "> screen", "> click 282 422");
			Shows(map, "town1/1", "sprite tiny_ngold");
			Shows(map, "town1/2", "sprite tiny_nbronze");
			Shows(map, "town1/6", "sprite tiny_msuccess");
			Shows(map, "town2/icon", "sprite town2_unlocked");
			Shows(map, "town2/1", "sprite tiny_nunlocked");

			string town1 = Between(output, "> click 282 422", "> key Escape");
			Shows(town1, "FocusedTown1(Clone)/level_1", "sprite normal_gold");
			Shows(town1, "FocusedTown1(Clone)/level_2", "sprite normal_bronze");
			Shows(town1, "FocusedTown1(Clone)/level_6", "sprite minigame_success");

			string town2 = After(output, "> click 723 499");
			Shows(town2, "FocusedTown2(Clone)/level_1", "sprite normal_unlocked");
			Shows(town2, "FocusedTown2(Clone)/level_2", "sprite normal_locked");
			Assert.Contains("text \"Town 2\"", town2);
		}

		[Fact]
		public void PlayedLevelShowsItsSummaryAndRetryStartsIt()
		{
			GameRun run = new GameRun(SaveWithTownOne());
			// The first tap selects level 2, the second opens its summary.
			string output = run.Play(SAVED_TO_MAP + TOWN_1 + LEVEL_2 + LEVEL_2 + "screen\nkey Escape\nwait 1\nscreen\n"
				+ LEVEL_2 + SUMMARY_RETRY + "screen\n");
			string summary = Between(output, "> screen", "> key Escape");
			Shows(summary, "FunerariaSummary/text_title", "text \"Your Best Day\"");
			Shows(summary, "FunerariaSummary/text_totalvalue", "text \"$450\"");
			Shows(summary, "FunerariaSummary/button_retry/text", "text \"Retry\"");
			Assert.DoesNotContain("button_continue", summary);

			// Escape closes it and leaves the town open.
			string closed = Between(output, "> key Escape", "> click 282 346");
			Assert.Contains("scene MapScene", closed);
			Assert.DoesNotContain("FunerariaSummary/bg", closed);
			Assert.Contains("FocusedTown1(Clone)/bg", closed);

			Assert.Contains("scene InteriorScene", After(output, "> click 378 211"));
		}

		[Fact]
		public void GraveyardLevelShowsItsSummaryAndPlayStartsItsGame()
		{
			GameRun run = new GameRun(SaveWithTownOne());
			// The first tap selects the graveyard level, the second opens its summary.
			string output = run.Play(SAVED_TO_MAP + TOWN_1 + LEVEL_6 + LEVEL_6 + "screen\n" + GRAVE_SUMMARY_PLAY + "screen\n");
			string summary = Between(output, "> screen", "> click 646 230");
			Shows(summary, "GraveSummary/text_totalvalue", "text \"$50\"");
			Shows(summary, "GraveSummary/button_continue/text", "text \"Play\"");
			Shows(summary, "GraveSummary/button_retry/text", "text \"Back\"");
			// Level 6 of town 1 names graveyard type 4, the whack pattern game.
			Assert.Contains("scene WhackPatternScene", After(output, "> click 646 230"));
		}

		[Fact]
		public void EscapeClosesTheTownThenLeavesForTheMainMenu()
		{
			GameRun run = new GameRun();
			string output = run.Play(NEW_PROFILE_TO_MAP + TOWN_1 + "key Escape\nwait 1\nscreen\nkey Escape\nwait 2\nscreen\n");
			string closed = Between(output, "> wait 1\n> screen", "> key Escape");
			Assert.Contains("scene MapScene", closed);
			Assert.DoesNotContain("FocusedTown1(Clone)/bg", closed);
			Assert.Contains("scene MainMenuScene", After(output, "> wait 2\n"));
		}

		[Fact]
		public void WonLevelOpensTheNextLevelOnReturn()
		{
			GameRun run = new GameRun();
			run.Play(NEW_PROFILE_TO_MAP + "key Escape\nwait 2\n");
			object profile = run.Profile();
			GameRun.Call(profile, "SaveScore", 1, 0, 800);
			ReturnFromLevel(run, 1, 0);
			string output = run.Play("wait 4\nscreen\n", "--scene", "MapScene");
			// The globe waits a moment on the new level, then its town opens with it selected.
			string opened = After(output, "> screen");
			Shows(opened, "FocusedTown1(Clone)/level_2", "sprite normal_unlocked");
			Assert.Contains("LevelSelected(Clone) [210,", opened);
		}

		[Fact]
		public void FinishedTownSendsBonnieToTheNextTown()
		{
			GameRun run = new GameRun();
			run.Play(NEW_PROFILE_TO_MAP + "key Escape\nwait 2\n");
			object profile = run.Profile();
			for (int i = 0; i < TOWN_1_SCORES.Length; i++) GameRun.Call(profile, "SaveScore", 1, i, TOWN_1_SCORES[i]);
			GameRun.Call(profile, "UpdateHighestTown", 1, 5);
			ReturnFromLevel(run, 1, 5);
			string output = run.Play("wait 2\nscreen\nwait 8\nscreen\n", "--scene", "MapScene");
			string travel = Between(output, "> screen", "> wait 8");
			Assert.Contains("MapBonnie(Clone)/sprite", travel);
			Assert.Contains("sprite town2_locked", travel);
			string arrived = After(output, "> wait 8");
			Assert.DoesNotContain("MapBonnie(Clone)/sprite", arrived);
			Shows(arrived, "FocusedTown2(Clone)/level_1", "sprite normal_unlocked");
		}

		[Fact]
		public void NewPlayersFirstMapShowsTheMapTutorialTurnedOnByTheGlobe()
		{
			GameRun run = new GameRun();
			string[] screens = run.Play(NEW_PROFILE_TO_MAP_TUTORIAL + "screen\n" + TUTORIAL_TAP + "screen\n" + TURN_GLOBE + "screen\n"
				+ TUTORIAL_TAP + "screen\n").Split("> screen\n");
			Assert.Contains("This is the world map.", screens[1]);
			Shows(screens[1], "TutorialWindow/text_continue", "text \"Tap to continue\"");
			// The second page waits for the globe to turn; its arrow points at the dial.
			Assert.Contains("Drag the globe", screens[2]);
			Assert.DoesNotContain("TutorialWindow/text_continue", screens[2]);
			Shows(screens[2], "TutorialArrow(Clone)", "sprite sidearrow");
			Assert.Contains("Tap a town to see its", screens[3]);
			Shows(screens[3], "TutorialWindow/text_continue", "text \"Tap to close\"");
			Assert.DoesNotContain("TutorialWindow/", screens[4]);
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 30));
		}

		[Fact]
		public void CompassTutorialPointsAtTheCompassThenGoesOnInsideIt()
		{
			GameRun run = new GameRun(GameRun.SaveWithScores(4, 0, "GameMode=2", "Tutorial_30=1"));
			string[] screens = run.Play(SAVED_TO_MAP + "screen\n" + COMPASS + "screen\n" + TUTORIAL_TAP + "screen\n").Split("> screen\n");
			Assert.Contains("A bonus round is open!", screens[1]);
			Assert.Contains("MapButtons(Clone)/button_compass [906,21 ", screens[1]);
			Assert.Contains("TutorialArrow(Clone) [908,116 ", screens[1]);
			Assert.Contains("CompassWindow/button_town3", screens[2]);
			Assert.Contains("Pick a town here", screens[2]);
			Shows(screens[2], "TutorialWindow/text_continue", "text \"Tap to close\"");
			Assert.Contains("CompassWindow/button_town3", screens[3]);
			Assert.DoesNotContain("TutorialWindow/", screens[3]);
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 20));
		}

		[Fact]
		public void AchievementsTutorialFollowsAnUnlockedAchievementToItsScene()
		{
			GameRun run = new GameRun(GameRun.SaveWithScores(1, 1, "GameMode=2", "Tutorial_30=1", "A_ACHIEVEMENT1=1"));
			string[] screens = run.Play(SAVED_TO_MAP + "screen\n" + AWARDS + "screen\n").Split("> screen\n");
			Assert.Contains("You earned an award!", screens[1]);
			Assert.Contains("MapButtons(Clone)/button_achievements [906,651 ", screens[1]);
			Assert.Contains("TutorialArrow(Clone) [908,746 ", screens[1]);
			Assert.Contains("scene AchievementsScene", screens[2]);
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 38));
		}

		/// <summary>A save whose profile has played all of town 1, written by the game's own save.</summary>
		static string SaveWithTownOne()
		{
			GameRun run = new GameRun();
			run.Play(NEW_PROFILE_TO_MAP);
			object profile = run.Profile();
			for (int i = 0; i < TOWN_1_SCORES.Length; i++) GameRun.Call(profile, "SaveScore", 1, i, TOWN_1_SCORES[i]);
			GameRun.Call(profile, "Save", false);
			return run.SaveFolder;
		}

		/// <summary>What LevelEnded leaves behind for a won level, before the map loads.</summary>
		static void ReturnFromLevel(GameRun run, int town, int levelIndex)
		{
			object levelManager = run.Call("LevelManager", "GetInstance");
			GameRun.Set(levelManager, "_townID", town);
			GameRun.Set(levelManager, "_levelIndex", levelIndex);
			GameRun.Set(levelManager, "_levelWasPlayed", true);
			GameRun.Set(levelManager, "_prevLevelSuccess", true);
		}


		/// <summary>The screen listing has the object at that path showing that sprite or text.</summary>
		static void Shows(string screen, string path, string shown)
		{
			Assert.Matches(new Regex("(^|\n)[^\n]*" + Regex.Escape(path) + " \\[[^\\]]*\\] " + Regex.Escape(shown) + "\r?(\n|$)"), screen);
		}

		static string After(string text, string mark)
		{
			int i = text.IndexOf(mark, StringComparison.Ordinal);
			Assert.True(i >= 0, "missing " + mark);
			return text.Substring(i + mark.Length);
		}

		static string Between(string text, string start, string end)
		{
			string rest = After(text, start);
			int i = rest.IndexOf(end, StringComparison.Ordinal);
			return i < 0 ? rest : rest.Substring(0, i);
		}
	}
}
