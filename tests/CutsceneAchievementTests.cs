using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class CutsceneAchievementTests
	{
		// From a fresh save: splash, the intro (Continue, then Skip), then the main menu.
		const string MENU = GameRun.TO_MENU;
		const string CONTINUE = "click 896 48\nwait 0.5\n";
		const string SKIP = "click 128 48\nwait 1\n";


		// The screen listing with every run of spaces and line breaks made one space, so that
		// wrapped texts read as one line.
		static string Flat(string shown) { return Regex.Replace(shown, @"\s+", " "); }

		static object Level(GameRun run) { return run.Call("LevelManager", "GetInstance"); }

		static object Cutscenes(GameRun run) { return run.Call("CutSceneManager", "GetInstance"); }

		static object Scene(GameRun run, string name) { return Enum.Parse(run.Type("SceneType"), name); }

		[Fact]
		public void TownStartAndEndCutscenesPlayAroundTheirLevels()
		{
			GameRun run = new GameRun();
			run.Play(MENU);
			run.MapTutorialsDone();
			object level = Level(run);

			// The town's first level has a start cutscene: it plays, then the level's scene loads.
			GameRun.Call(level, "PlayLevel", true);
			string start = run.More("frames 2\nscreen\n" + CONTINUE + "screen\n" + string.Concat(Enumerable.Repeat(CONTINUE, 6)) + "wait 1\nscreen");
			Assert.Contains("scene CutScene", start);
			Assert.Contains("Our first night in town", start);
			Assert.Contains("text \"Skip\"", start);
			Assert.Contains("They are not here to buy flowers", start);
			Assert.Contains("scene InteriorScene", start);
			Assert.Equal(Scene(run, "FUNERARIA"), GameRun.Get(level, "_currentScene"));

			// Its last level has an end cutscene: finishing the level plays it, Skip goes to the map.
			GameRun.Call(level, "SetTown", 1);
			GameRun.Call(level, "SetLevel", 6);
			GameRun.Call(level, "SnycVariables");
			Assert.True((bool)GameRun.Call(Cutscenes(run), "CheckIfLevelHasCutScene"));
			GameRun.Call(level, "LevelEnded", true);
			string end = run.More("frames 2\nscreen\n" + SKIP + "screen");
			Assert.Contains("Every grave in town is quiet at last", end);
			Assert.Contains("scene MapScene", end);

			// In the towns of the chase (3 to 9) the end cutscene leads into the chase instead.
			GameRun.Call(level, "SetTown", 3);
			GameRun.Call(level, "SetLevel", 18);
			GameRun.Call(level, "SnycVariables");
			Assert.True((bool)GameRun.Call(Cutscenes(run), "CheckIfLevelHasCutScene"));
			GameRun.Call(level, "LevelEnded", true);
			string chase = run.More("frames 2\nscreen\n" + SKIP + "screen");
			Assert.Contains("scene CutScene", chase);
			Assert.Contains("scene MatchThreeScene", chase);
			Assert.Equal(Scene(run, "MATCH3"), GameRun.Get(level, "_currentScene"));
		}

		[Fact]
		public void LastTownEndLeadsToEndingThenCreditsAndSurveyEndToItsScreen()
		{
			GameRun run = new GameRun();
			run.Play(MENU);
			object level = Level(run);
			object cutscenes = Cutscenes(run);

			// The last town's end cutscene, as LevelEnded starts it; Skip moves on to the ending.
			GameRun.Set(level, "_cutsceneData", GameRun.Call(cutscenes, "GetCutscene", "Town10_End"));
			GameRun.Call(level, "GotoCutscene", Scene(run, "MAP"));
			string ending = run.More("frames 2\nscreen\n" + SKIP + "screen\n" + CONTINUE + CONTINUE + CONTINUE + "wait 1\nscreen");
			Assert.Contains("The last town is at peace", ending);
			Assert.Contains("The long night is over", ending);

			// The ending rolls on into the credits: only OK shows, the pages turn by themselves,
			// and OK returns to the main menu.
			string[] credits = ending.Split("The long night is over")[1].Split("scene ");
			string last = credits[credits.Length - 1];
			Assert.StartsWith("CutScene", last);
			Assert.Contains("text \"OK\"", last);
			Assert.DoesNotContain("text \"Skip\"", last);
			Assert.Contains("Developed by", last);
			string after = run.More("wait 51.5\nscreen\nclick 896 48\nwait 1\nscreen");
			Assert.Contains("Thank you for playing!", after);
			Assert.Contains("scene MainMenuScene", after);

			// The survey end plays its pages, then opens the demo's end screen.
			GameRun.Call(level, "GotoSurveyEnd");
			string survey = run.More("frames 2\nscreen\n" + CONTINUE + CONTINUE + "wait 1\nscreen");
			Assert.Contains("That is the end of the trial", survey);
			Assert.Contains("scene EndSurveyScene", survey);
		}

		static object Achievements(GameRun run) { return run.Call("AchievementManager", "GetInstance"); }

		static void Raise(GameRun run, string trigger, int times)
		{
			object type = Enum.Parse(run.Type("AchievementTriggerType"), trigger);
			for (int i = 0; i < times; i++) GameRun.Call(Achievements(run), "Trigger", type);
		}

		// The first level of a town ends with a better score: the level's end raises its trigger.
		static void FinishFirstLevel(GameRun run)
		{
			object level = Level(run);
			GameRun.Call(level, "SetTown", 1);
			GameRun.Call(level, "SetLevel", 1);
			GameRun.Call(level, "SnycVariables");
			GameRun.Set(level, "_currentScene", Scene(run, "FUNERARIA"));
			GameRun.Set(level, "_totalScore", 400);
			GameRun.Call(level, "SaveAtEnd");
		}

		// A value as the active profile's file on disk holds it.
		static string Saved(GameRun run, string key)
		{
			object profile = GameRun.Call(run.Call("PlayerDataManager", "GetInstance"), "GetActiveProfile");
			string xml = File.ReadAllText(Path.Combine(run.SaveFolder, GameRun.Get(profile, "_name") + ".xml"));
			int at = xml.IndexOf("key=\"" + key + "\"");
			if (at < 0) return null;
			int start = xml.IndexOf("value=\"", at) + 7;
			return xml.Substring(start, xml.IndexOf('"', start) - start);
		}

		[Fact]
		public void TriggersCountAndAnUnlockShowsItsNotificationAndIsSaved()
		{
			GameRun run = new GameRun();
			run.Play(MENU);

			// Three crates opened: counted, nothing unlocked, nothing shown.
			Raise(run, "POW_CRATE_OPEN", 3);
			Assert.DoesNotContain("NotificationAchievement", run.More("frames 2\nscreen"));

			// Finishing a town's first level unlocks its achievement: the notification shows its
			// title and icon, then goes; the profile is saved with every count.
			FinishFirstLevel(run);
			string shown = Flat(run.More("frames 5\nscreen\nwait 2.5\nscreen"));
			string[] screens = shown.Split("scene MainMenuScene");
			Assert.Contains("text \"Open for Business \"", screens[1]);
			Assert.Contains("sprite achievement1", screens[1]);
			Assert.DoesNotContain("Open for Business", screens[2]);
			Assert.Equal("1", Saved(run, "A_ACHIEVEMENT1"));
			Assert.Equal("3", Saved(run, "A_ACHIEVEMENT5"));

			// The next start reads the counts back; seven more crates unlock the next one.
			GameRun next = new GameRun(run.SaveFolder);
			next.Play(MENU);
			Raise(next, "POW_CRATE_OPEN", 6);
			Assert.DoesNotContain("Mystery Solved", next.More("frames 2\nscreen"));
			Raise(next, "POW_CRATE_OPEN", 1);
			Assert.Contains("text \"Mystery Solved \"", Flat(next.More("frames 5\nscreen")));
			Assert.Equal("10", Saved(next, "A_ACHIEVEMENT5"));
			Assert.Equal("1", Saved(next, "A_ACHIEVEMENT1"));
		}

		static bool Unlocked(GameRun run, int index)
		{
			object data = ((System.Collections.IList)GameRun.Call(Achievements(run), "GetProgressList"))[index];
			return (bool)GameRun.Get(data, "Unlocked");
		}

		[Fact]
		public void CollectionAchievementsUnlockOnceEveryItemOfTheirDataIsDone()
		{
			GameRun run = new GameRun();
			run.Play(MENU);
			object manager = Achievements(run);
			object played = Enum.Parse(run.Type("AchievementTriggerType"), "ALL_GRAVEYARDGAMES_PLAYED");
			object maxed = Enum.Parse(run.Type("AchievementTriggerType"), "ALL_STATIONS_MAXED");

			// A graveyard game ends in each town (the town id is the item); again, or a town
			// that is not in the data, counts for nothing: only the last town's unlocks it.
			foreach (int town in new[] { 1, 2, 2, 3, 4, 5, 6, 7, 8, 9, 11 }) GameRun.Call(manager, "CustomTrigger", played, town);
			Assert.False(Unlocked(run, 24));
			GameRun.Call(manager, "CustomTrigger", played, 10);
			Assert.True(Unlocked(run, 24));

			// Every station of an id has to reach its last upgrade (two of station 1 here).
			GameRun.Call(manager, "CustomTrigger", maxed, 1);
			GameRun.Call(manager, "CustomTrigger", maxed, 2);
			GameRun.Call(manager, "CustomTrigger", maxed, 2);
			GameRun.Call(manager, "CustomTrigger", maxed, 12);
			Assert.False(Unlocked(run, 23));
			GameRun.Call(manager, "CustomTrigger", maxed, 1);
			Assert.True(Unlocked(run, 23));

			Assert.Contains("text \"State of the Art \"", Flat(run.More("frames 5\nscreen")));
			Assert.Equal("1", Saved(run, "A_ACHIEVEMENT25"));
			Assert.Equal("1", Saved(run, "AC_ALL_GRAVEYARDGAMES_PLAYED_10"));
			Assert.Equal("2", Saved(run, "AC_STATION_1"));
		}

		[Fact]
		public void PostcardsPageThroughUnlockedAndLockedCardsAndBackGoesToTheMap()
		{
			GameRun run = new GameRun();
			run.Play(MENU);
			run.MapTutorialsDone();
			FinishFirstLevel(run);
			Raise(run, "POW_CRATE_OPEN", 4);
			GameRun.Call(Level(run), "GoToAchievementScene");

			// Page 1: the first card is unlocked, the others carry their lock.
			string page1 = run.More("wait 2.5\nscreen");
			Assert.Contains("scene AchievementsScene", page1);
			Assert.Contains("toggle_1 [404,22 32x32] sprite page_1", page1);
			Assert.DoesNotContain("postcard_1/lock_overlay", page1);
			Assert.Contains("postcard_5/lock_overlay", page1);
			Assert.DoesNotContain("back_button [", page1.Replace("main_back_button", ""));

			// A card opened up close shows its title, description, progress and lock; Escape puts
			// it back on the board, zooming out, and the unlocked one opens without its lock.
			string opened = run.More("click 512 250\nwait 1\nscreen\nkey Escape");
			Assert.True((bool)GameRun.Get(GameRun.Get(run.Call("UnityEngine.GameObject", "Find", "postcard_5"), "animation"), "isPlaying"));
			string[] cards = (opened + run.More("wait 0.5\nscreen\n"
				+ "click 224 518\nwait 1\nscreen\nclick 128 58\nwait 0.5\n")).Split("scene AchievementsScene");
			Assert.Contains("text \"Mystery Solved\"", cards[1]);
			Assert.Contains("text \"Open 10 mystery crates. (4/10)\"", cards[1]);
			Assert.Contains("Postcard_Focused/locked_overlay", cards[1]);
			Assert.Contains("postcard_5/card", cards[2]);
			Assert.DoesNotContain("Postcard_Focused", cards[2]);
			Assert.Contains("text \"Open for Business\"", cards[3]);
			Assert.DoesNotContain("Postcard_Focused/locked_overlay", cards[3]);

			// Next turns the pages to the last one, Previous turns back.
			string pages = run.More("click 961 384\nwait 1\nscreen\nclick 961 384\nwait 1\nclick 961 384\nwait 1\nclick 961 384\nwait 1\nscreen\nclick 63 384\nwait 1\nscreen");
			string[] shown = pages.Split("scene AchievementsScene");
			Assert.Contains("sprite page_2", shown[1]);
			Assert.Contains("postcard_1/card [104,430 240x176] sprite achievement7_small", shown[1]);
			Assert.Contains("sprite page_5", shown[2]);
			Assert.Contains("sprite achievement30_small", shown[2]);
			Assert.DoesNotContain("next_button [", shown[2]);
			Assert.Contains("sprite page_4", shown[3]);
			Assert.Contains("sprite achievement19_small", shown[3]);

			// Back leaves for the map.
			Assert.Contains("scene MapScene", run.More("click 128 58\nwait 1\nscreen"));
		}
	}
}
