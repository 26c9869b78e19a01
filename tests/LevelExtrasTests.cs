using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Side quests, butlers, power-ups and mystery crates in funeraria levels, each level started
	/// from the map on a profile that has played the levels before it.
	/// </summary>
	public class LevelExtrasTests
	{
		// The upgrade shop comes first; Continue starts the level.
		const string SHOP_CONTINUE = "wait 3\nclick 896 58\n";
		// Town 2's days run 40 s with one customer who comes too late (the mayor's day excepted);
		// the day ends on the clock, the summary is up 15 s later, and Continue goes to the map.
		const string DAY_OVER = "wait 50\nscreen\n";
		const string SUMMARY_CONTINUE = "click 512 211\nwait 1\n";
		// Power-up buttons (chamomile, gramophone, anvil), the picker's slots (gramophone, anvil,
		// chamomile) and the description window's OK.
		const string CHAMOMILE = "click 90 58\nwait 0.5\nclick 474 192\nwait 0.5\nclick 224 384\nwait 0.5\n";
		const string GRAMOPHONE = "click 174 58\nwait 0.5\nclick 243 192\nwait 0.5\nclick 224 384\nwait 0.5\n";
		const string ANVIL = "click 259 58\nwait 0.5\nclick 358 192\nwait 0.5\nclick 224 384\nwait 0.5\n";
		// In the shop: the butler button, and the first butler dragged from the collection window
		// onto the platform of station 4.
		const string BUTLERS = "click 70 557\nwait 2\n";
		const string BUTLER_TO_STATION_4 = BUTLERS + "down 224 422\nwait 0.3\nmove 150 200\nwait 0.2\nmove 110 110\nwait 0.3\n"
			+ "up 110 110\nwait 0.5\n";
		const string CLEAN_BOTH = "click 250 168\nwait 6\nclick 450 168\nwait 7\n";

		// Tutorials of the first level, the crate and butlers done; the zombies met.
		static readonly string[] SEEN = { "GameMode=2", "Tutorial_1=1", "Tutorial_2=1", "Tutorial_3=1", "Tutorial_22=1", "Tutorial_24=1",
			"Tutorial_25=1", "Tutorial_26=1", "ZombieSeen_1=1", "ZombieSeen_2=1", "ZombieSeen_8=1" };
		static readonly string[] BUTLER_1_FOUND = { "AssistantPart_1_0=1", "AssistantPart_1_1=1", "AssistantPart_1_2=1",
			"AssistantPart_1_3=1", "AssistantPart_1_4=1" };

		/// <summary>A fresh run whose profile has played every level before the town's level (index from 0).</summary>
		static GameRun Before(int town, int level, params string[] keys)
		{
			return new GameRun(GameRun.SaveWithScores(town, level, SEEN.Concat(GameRun.MAP_TUTORIALS_DONE).Concat(GameRun.SIDEQUEST_TUTORIALS_DONE)
				.Concat(GameRun.LEVEL_TUTORIALS_DONE).Concat(keys).ToArray()));
		}

		/// <summary>On the map: town 2, then its level (index from 0); the upgrade shop loads.</summary>
		static string MapToTownTwo(int levelIndex)
		{
			// The first level opens with the town's story scene (Skip); a later one is selected first.
			string x = (166 + 115.5 * levelIndex).ToString("0", CultureInfo.InvariantCulture);
			string pick = levelIndex == 0 ? "click 166 346\nwait 2\nclick 128 48\nwait 2\n"
				: "click " + x + " 346\nwait 1\nclick " + x + " 346\nwait 2\n";
			return "wait 3\nclick 723 499\nwait 1\n" + pick;
		}

		static string Play(GameRun run, string script, string scene)
		{
			string output = run.Play(script, "--scene", scene);
			Assert.DoesNotContain("Error: ", output);
			return output;
		}

		/// <summary>The n-th screen listing of the output (from 1).</summary>
		static string Shot(string output, int n)
		{
			MatchCollection shots = Regex.Matches(output, "> screen\n(.*?)(?=\n> |$)", RegexOptions.Singleline);
			Assert.True(shots.Count >= n, "only " + shots.Count + " screens");
			return shots[n - 1].Groups[1].Value;
		}

		static int Count(string text, string pattern)
		{
			return Regex.Matches(text, pattern).Count;
		}

		static object Instance(GameRun run, string type)
		{
			return run.Call(type, "GetInstance");
		}


		static int Saved(GameRun run, string key)
		{
			return (int)GameRun.Call(run.Profile(), "GetInt", key, -1);
		}

		// ---------------------------------------------------------------- side quests

		/// <summary>The quest's level played without doing the quest: no reward, at most the no-mess
		/// bonus, the day lost.</summary>
		static void AssertQuestFailed(int levelIndex, int noMessBonus)
		{
			GameRun run = Before(2, levelIndex);
			string summary = Shot(Play(run, MapToTownTwo(levelIndex) + SHOP_CONTINUE + "wait 5\n" + DAY_OVER, "MapScene"), 1);
			Assert.Matches("FunerariaSummary/text_totalvalue \\S+ \\S+ text \"" + noMessBonus + "\"", summary);
			Assert.Contains("FunerariaSummary/result [726,314 48x48] sprite icon_failed", summary);
			Assert.Equal(noMessBonus, (int)GameRun.Get(Instance(run, "LevelManager"), "_totalScore"));
		}

		/// <summary>After Continue on a won day the level's score, reward included, is the profile's.</summary>
		static void AssertSaved(GameRun run, int levelIndex, int score)
		{
			Assert.Equal(score, (int)GameRun.Call(run.Profile(), "GetScore", 2, levelIndex));
			Assert.Equal(score, (int)GameRun.Get(run.Profile(), "_money"));
		}

		[Fact]
		public void CleaningQuestPaysOnceBothStationsAreClean()
		{
			GameRun run = Before(2, 0);
			string output = Play(run, MapToTownTwo(0) + SHOP_CONTINUE + "wait 8\nscreen\nclick 250 168\nwait 6\nscreen\n"
				+ "click 450 168\nwait 7\nscreen\n" + DAY_OVER + SUMMARY_CONTINUE, "MapScene");
			string start = Shot(output, 1);
			Assert.Contains("SideQuestHud(Clone)/icon [16,590 48x48] sprite sq_clean", start);
			Assert.Contains("SideQuestHud(Clone)/text [85,598 48x32] text \"0/2\"", start);
			Assert.Contains("text \"1/2\"", Shot(output, 2));
			string done = Shot(output, 3);
			Assert.Contains("text \"2/2\"", done);
			Assert.Contains("MainHud/text_scorevalue [296,704 48x32] text \"$50\"", done);
			// The reward and the no-mess bonus make the day.
			Assert.Contains("FunerariaSummary/text_totalvalue [554,310 32x32] text \"75\"", Shot(output, 4));
			AssertSaved(run, 0, 75);

			AssertQuestFailed(0, 0);
		}

		[Fact]
		public void RepairQuestPaysWhenTheBrokenStationIsMended()
		{
			GameRun run = Before(2, 1);
			string output = Play(run, MapToTownTwo(1) + SHOP_CONTINUE + "wait 8\nscreen\nclick 450 168\nwait 8\nscreen\n"
				+ DAY_OVER + SUMMARY_CONTINUE, "MapScene");
			string broken = Shot(output, 1);
			Assert.Contains("Stations/station5/repairbar(Clone)/fill [450,230 0x8]", broken);
			Assert.Contains("text \"0/1\"", broken);
			string mended = Shot(output, 2);
			Assert.DoesNotContain("repairbar", mended);
			Assert.Contains("text \"1/1\"", mended);
			Assert.Contains("text \"$60\"", mended);
			AssertSaved(run, 1, 85);

			AssertQuestFailed(1, 0);
		}

		[Fact]
		public void RepairQuestTutorialShowsAtTheStartAndIsSavedWhenClosed()
		{
			GameRun run = new GameRun(GameRun.SaveWithScores(2, 1, SEEN.Concat(GameRun.MAP_TUTORIALS_DONE).Concat(GameRun.LEVEL_TUTORIALS_DONE).ToArray()));
			string output = Play(run, MapToTownTwo(1) + SHOP_CONTINUE + "wait 8\nscreen\nclick 512 483\nwait 1\nscreen\n"
				+ "click 450 168\nwait 8\nscreen\n", "MapScene");
			string shown = Shot(output, 1);
			Assert.Contains("TutorialWindow/text_instructions [328,515 368x128] text \"A station is broken!", shown);
			Assert.Contains("TutorialWindow/text_continue [416,467 192x32] text \"Tap to close\"", shown);
			Assert.DoesNotContain("TutorialWindow/", Shot(output, 2));
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 34));
			Assert.Contains("text \"1/1\"", Shot(output, 3));
		}

		[Fact]
		public void CollectQuestPaysForTheThreeKeepsakes()
		{
			GameRun run = Before(2, 2);
			string output = Play(run, MapToTownTwo(2) + SHOP_CONTINUE + "wait 8\nscreen\nclick 90 518\nwait 1\nclick 704 595\n"
				+ "wait 1\nscreen\nclick 934 77\nwait 1\nscreen\n" + DAY_OVER + SUMMARY_CONTINUE, "MapScene");
			string start = Shot(output, 1);
			Assert.Contains("background/collect_town2(Clone)/urn [60,488 60x60] sprite urn", start);
			Assert.Contains("background/collect_town2(Clone)/hat [674,575 60x40] sprite hat", start);
			Assert.Contains("background/collect_town2(Clone)/photo [909,52 50x50] sprite photo", start);
			string two = Shot(output, 2);
			Assert.DoesNotContain("collect_town2(Clone)/hat", two);
			Assert.Contains("text \"2/3\"", two);
			string all = Shot(output, 3);
			Assert.Contains("text \"3/3\"", all);
			Assert.Contains("text \"$70\"", all);
			Assert.Contains("text \"All found! Finder's fee paid.\"", all);
			AssertSaved(run, 2, 95);

			AssertQuestFailed(2, 25);
		}

		[Fact]
		public void MovingTargetQuestPaysForTwoCatches()
		{
			// The rat runs between the two work stations every 6 to 10 s; tapping its path every
			// 0.2 s catches it as it passes.
			string taps = "";
			for (int i = 0; i < 120; i++) taps += "click 350 190\nframes 4\n";
			GameRun run = Before(2, 3);
			string output = Play(run, MapToTownTwo(3) + SHOP_CONTINUE + "wait 6\n" + taps + "screen\n" + DAY_OVER
				+ SUMMARY_CONTINUE, "MapScene");
			string caught = Shot(output, 1);
			Assert.Contains("SideQuestHud(Clone)/icon [16,590 48x48] sprite sq_moving", caught);
			Assert.Contains("text \"2/2\"", caught);
			Assert.Contains("text \"$80\"", caught);
			AssertSaved(run, 3, 105);

			AssertQuestFailed(3, 25);
		}

		[Fact]
		public void ProtectedMayorPaysAndAnAttackedOneLosesTheDay()
		{
			// The VIP window comes once Bonnie is in; the wrestler is then carried in and is put in
			// the casket before it wakes, and Bonnie pulls the lever.
			const string VIP_OK = "wait 8\nscreen\nclick 512 211\nwait 8\n";
			GameRun run = Before(2, 4);
			string output = Play(run, MapToTownTwo(4) + SHOP_CONTINUE + VIP_OK + "down 650 170\nmove 400 250\nmove 150 330\n"
				+ "up 120 338\nwait 0.5\nclick 450 500\nwait 11\nscreen\n" + SUMMARY_CONTINUE, "MapScene");
			string intro = Shot(output, 1);
			Assert.Contains("NewZombieWindow/text_title [368,560 288x32] text \"A VIP is visiting!\"", intro);
			Assert.Contains("NewZombieWindow/zombie_1 [349,339 96x128] sprite mayor", intro);
			Assert.Contains("PROTECT_VIP/vip_town2(Clone)/vip/sidequest_ani/sidequest_ani_0 [211,384 80x120] sprite mayor_scared", intro);
			string summary = Shot(output, 2);
			Assert.Contains("sidequest_ani_0 [211,384 80x120] sprite mayor_thankful", summary);
			Assert.Contains("FunerariaSummary/text_prepared [579,483 96x32] text \"1 of 1\"", summary);
			Assert.Contains("FunerariaSummary/text_totalvalue [546,310 48x32] text \"155\"", summary);
			AssertSaved(run, 4, 155);

			// Left alone, the wrestler wakes and goes for the mayor: two hits and the day is lost.
			GameRun lost = Before(2, 4);
			string failed = Shot(Play(lost, MapToTownTwo(4) + SHOP_CONTINUE + VIP_OK + "wait 20\nscreen\n", "MapScene"), 2);
			Assert.Contains("sidequest_ani_0 [211,384 80x120] sprite mayor_faint", failed);
			Assert.Contains("FunerariaSummary/text_title [384,552 256x32] text \"The VIP fainted!\"", failed);
			Assert.Contains("FunerariaSummary/text_totaltitle [320,306 384x64] text \"The mayor was attacked.", failed);
			Assert.Contains("FunerariaSummary/result [726,314 48x48] sprite icon_failed", failed);
			Assert.Contains("FunerariaSummary/button_retry/text", failed);
			Assert.Equal(0, (int)GameRun.Get(Instance(lost, "LevelManager"), "_totalScore"));
		}

		// ---------------------------------------------------------------- butlers

		[Fact]
		public void ButlerPartFoundInALevelShowsInTheCollection()
		{
			// Town 2's first level hides the butler's head by the door; the day is won by cleaning.
			GameRun run = Before(2, 0);
			string output = Play(run, MapToTownTwo(0) + SHOP_CONTINUE + "wait 8\nscreen\nclick 850 240\nwait 3\nscreen\n"
				+ CLEAN_BOTH + DAY_OVER + SUMMARY_CONTINUE + MapToTownTwo(1) + "screen\n" + BUTLERS + "screen\n", "MapScene");
			Assert.Contains("assistant_body_button [818,208 64x64] sprite part_head", Shot(output, 1));
			string found = Shot(output, 2);
			Assert.DoesNotContain("assistant_body_button", found);
			Assert.Contains("AssistantBodyNotification(Clone)/sprite/icon [738,72 48x48] sprite part_0", found);
			Assert.Contains("text \"Butler part found!\"", found);
			string summary = Shot(output, 3);
			Assert.Contains("FunerariaSummary/butler [242,294 64x64] sprite ingame_butler_head", summary);
			Assert.Contains("FunerariaSummary/text_partfound [82,253 384x32] text \"You found a butler part!\"", summary);
			Assert.Equal(1, Saved(run, "AssistantPart_1_0"));

			// The next level's shop has the butler button; its window shows the head found.
			Assert.Contains("Assistants/AssistantButton(Clone) [22,509 96x96] sprite butler_button", Shot(output, 4));
			string window = Shot(output, 5);
			Assert.Contains("asstbg1/AssistantUpgradeGroup(Clone)/button_part_0 [192,436 64x64] sprite part_head", window);
			Assert.Contains("asstbg1/AssistantUpgradeGroup(Clone)/button_part_1 [192,382 64x80] sprite inc_torso", window);
			Assert.DoesNotContain("button_asst", window);
		}

		[Fact]
		public void CompleteButlerWandersInAndIsHiredWhenCaught()
		{
			// All five parts found: the butler comes in as a zombie. A press on its path let go as it
			// walks under sends Bonnie after it; the hook takes it away, and a won day hires it.
			GameRun run = Before(2, 0, BUTLER_1_FOUND);
			string output = Play(run, MapToTownTwo(0) + SHOP_CONTINUE + "wait 10\nscreen\ndown 650 430\nwait 2.3\nup 650 430\n"
				+ "wait 6\nscreen\n" + CLEAN_BOTH + DAY_OVER + SUMMARY_CONTINUE, "MapScene");
			Assert.Matches("Assistant-Igor/assistant_images/assistant3_0 \\S+ \\S+ sprite assistant3_walk_", Shot(output, 1));
			string caught = Shot(output, 2);
			Assert.Contains("Stations/hook/sprite", caught);
			Assert.Contains("sprite assistant3_dazed", caught);
			Assert.Equal(1, Saved(run, "Assistant_1"));
		}

		/// <summary>Town 3's fifth level, opened from the map; its one customer wants station 4, then a casket.</summary>
		static GameRun TownThreeFifth(params string[] keys)
		{
			return Before(3, 4, BUTLER_1_FOUND.Concat(keys).Append("Assistant_1=1").ToArray());
		}

		const string MAP_TO_TOWN_3_LEVEL_5 = "wait 3\nclick 550 230\nwait 1\nclick 627 346\nwait 1\nclick 627 346\nwait 4\n";

		[Fact]
		public void HiredButlerDraggedToAStationWorksIt()
		{
			GameRun run = TownThreeFifth();
			string output = Play(run, MAP_TO_TOWN_3_LEVEL_5 + "screen\n" + BUTLER_TO_STATION_4 + "screen\nclick 896 58\nwait 10\n"
				+ "screen\ndown 650 170\nmove 450 170\nmove 260 170\nup 250 168\nwait 1.5\nscreen\nwait 5\nscreen\n", "MapScene");
			string shop = Shot(output, 1);
			Assert.Contains("Stations/station4_platform/platform [80,25 60x90] sprite station4_platform", shop);
			Assert.Contains("Assistants/assistant_images/assistant4_0 [60,70 100x140] sprite assistant4_idle", Shot(output, 2));
			Assert.Equal(4, Saved(run, "AssistantStation_1"));
			Assert.Equal(0, Saved(run, "AssistantStNumber_1"));

			// In the level the butler stands by station 4; a customer put there is worked by him,
			// and then wants the casket.
			Assert.Contains("Assistant-Igor/assistant_images/assistant4_0 [60,70 100x140] sprite assistant4_idle", Shot(output, 3));
			Assert.Contains("Assistant-Igor/assistant_images/assistant4_0 [200,110 100x140] sprite assistant4_work", Shot(output, 4));
			string worked = Shot(output, 5);
			Assert.Contains("Assistant-Igor/assistant_images/assistant4_0 [200,110 100x140] sprite assistant4_idle", worked);
			Assert.Contains("ZombieManager/Grandma/queue_icon [230,160 40x40] sprite 2", worked);
		}

		[Fact]
		public void ButlerUpgradeIsBoughtInTheShop()
		{
			GameRun run = TownThreeFifth("Money=500");
			string output = Play(run, MAP_TO_TOWN_3_LEVEL_5 + BUTLER_TO_STATION_4 + BUTLERS + "screen\nclick 224 319\nwait 2\n"
				+ "screen\nclick 378 211\nwait 2\nscreen\n", "MapScene");
			Assert.Contains("AssistantUpgradeGroup(Clone)/button_upgrade [164,295 120x48] sprite upgrade_normal", Shot(output, 1));
			string confirm = Shot(output, 2);
			Assert.Contains("UpgradeConfirmWindow/text_title [480,522 64x32] text \"Igor\"", confirm);
			Assert.Contains("UpgradeConfirmWindow/text_cost [480,264 64x32] text \"$300\"", confirm);
			string bought = Shot(output, 3);
			Assert.Contains("UpgradeHud/text_cash [134,704 64x32] text \"$200\"", bought);
			Assert.Contains("Assistants/assistant_images/assistant4_0 [60,70 100x140] sprite assistant4_idle_u", bought);
			Assert.Equal(2, Saved(run, "Assistant_1"));
			Assert.Equal(200, (int)GameRun.Get(run.Profile(), "_money"));

			// Without the money there is no upgrade button.
			GameRun poor = TownThreeFifth("Money=100");
			string window = Shot(Play(poor, MAP_TO_TOWN_3_LEVEL_5 + BUTLER_TO_STATION_4 + BUTLERS + "screen\n", "MapScene"), 1);
			Assert.Contains("AssistantCollectionWindow/positioning/asstbg1", window);
			Assert.DoesNotContain("button_upgrade", window);
		}

		// ---------------------------------------------------------------- power-ups

		// Towns 1 to 4 played: on the map, town 5, its first level (Skip on the town's story scene); the upgrade shop loads.
		const string MAP_TO_TOWN_5 = "wait 3\nclick 147 173\nwait 1\nclick 166 346\nwait 2\nclick 128 48\nwait 2\n";

		[Fact]
		public void ChamomileUnlockedInTownThreeShowsItsTutorialAtTheButtonAndSavesItWhenClosed()
		{
			GameRun run = new GameRun(GameRun.SaveWithScores(3, 0, SEEN.Concat(GameRun.MAP_TUTORIALS_DONE)
				.Concat(GameRun.LEVEL_TUTORIALS_DONE.Where(key => key != "Tutorial_28=1")).ToArray()));
			string output = Play(run, "wait 3\nclick 550 230\nwait 1\nclick 166 346\nwait 2\nclick 128 48\nwait 2\n" + SHOP_CONTINUE
				+ "wait 12\nscreen\nclick 512 300\nwait 1\nscreen\n", "MapScene");
			string shown = Shot(output, 1);
			Assert.Contains("background/town3/powerup_1", shown);
			Assert.Contains("TutorialWindow/text_instructions [328,499 368x160] text \"New power-up: \nchamomile!", shown);
			Assert.Contains("TutorialWindow/text_continue [416,467 192x32] text \"Tap to close\"", shown);
			Assert.Contains("TutorialArrow(Clone) [11,100 48x64]", shown);
			Assert.DoesNotContain("TutorialWindow/", Shot(output, 2));
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 28));
		}

		[Fact]
		public void AnvilKnocksOutTheLooseZombieAndItsCrateOpensForMoreTime()
		{
			// Town 5, level 1: the wrestler wakes at once and goes after Bonnie. The crate's bonus
			// comes from the run's seeded random numbers, which the shop's idle seconds use up; 8 s
			// there lead to the time bonus.
			GameRun run = Before(5, 0);
			string output = Play(run, MAP_TO_TOWN_5 + "wait 5\n" + SHOP_CONTINUE + "wait 20\nscreen\n" + ANVIL + "wait 2\nscreen\n"
				+ "click 587 242\nwait 0.3\nscreen\nwait 2\nscreen\n", "MapScene");
			string before = Shot(output, 1);
			Assert.Contains("background/town5/powerup_3/powerup_3_icon [219,18 80x80] sprite icon_weight", before);
			Assert.Matches("Wrestler/zombie8/zombie8_0 .* sprite (attack|walk)_", before);

			string after = Shot(output, 2);
			Assert.DoesNotContain("powerup_3", after);
			Assert.Contains("Wrestler/zombie8/zombie8_0 [475,240 70x110] sprite dazed", after);
			Assert.Contains("ZombieManager/powerup_crate/crate/crate_body [547,", after);

			// Tapped, the crate lets out its bonus: ten more seconds on the clock.
			Assert.Contains("powerup_crate/item", Shot(output, 3));
			Assert.DoesNotContain("powerup_crate", Shot(output, 4));
			object hud = GameRun.Call(Instance(run, "UIManager"), "GetWindow", run.Type("UI_Type").GetField("HUD").GetValue(null));
			// About 20 s of the day have gone, less the 10 s of the bonus.
			Assert.InRange((float)GameRun.Get(hud, "_currentTime"), 9f, 11f);
		}

		[Fact]
		public void InfectedBonnieStillWalksWhereSheIsSent()
		{
			// Town 5, level 1: the wrestler's bites empty Bonnie's health and infect her (the heal
			// timer shows). Sent to the lever for the customer dropped in the casket, she walks there.
			GameRun run = Before(5, 0);
			string output = Play(run, MAP_TO_TOWN_5 + SHOP_CONTINUE + "wait 25\nscreen\n"
				+ "down 650 170\nmove 120 338\nup 120 338\nclick 120 338\nwait 2\nscreen\n", "MapScene");
			string infected = Shot(output, 1);
			Assert.Contains("Bonnie/timer_bonnie/bg", infected);
			Assert.Matches("Bonnie/bonnie_normal/bonnie_normal_0 \\[410,240 80x120\\] sprite idle_0\\di", infected);
			Assert.Contains("Bonnie/bonnie_normal/bonnie_normal_0 [410,380 80x120] sprite pull_lever", Shot(output, 2));
		}

		[Fact]
		public void ChamomileAddsAStarAndTheGramophoneHoldsPatience()
		{
			const string GRANDMA_STAR = "Grandma/patience_halo/star\\d \\S+ \\S+ sprite ";
			GameRun run = Before(5, 0);
			string output = Play(run, MAP_TO_TOWN_5 + SHOP_CONTINUE + "wait 11\nscreen\n" + CHAMOMILE + "screen\n" + GRAMOPHONE
				+ "screen\nwait 9\nscreen\nwait 6\nscreen\n", "MapScene");
			Assert.Equal(3, Count(Shot(output, 1), GRANDMA_STAR + "yellow"));
			string calmed = Shot(output, 2);
			Assert.Equal(4, Count(calmed, GRANDMA_STAR + "yellow"));
			Assert.DoesNotContain("powerup_1", calmed);

			// Frozen (blue) for the ten seconds of bonuscrate_time, then counting down again.
			Assert.Equal(4, Count(Shot(output, 3), GRANDMA_STAR + "blue"));
			Assert.Equal(4, Count(Shot(output, 4), GRANDMA_STAR + "blue"));
			string later = Shot(output, 5);
			Assert.Equal(0, Count(later, "sprite blue"));
			Assert.InRange(Count(later, GRANDMA_STAR + "yellow"), 1, 4);
		}

		[Fact]
		public void SharedGameGivesChamomileTwoStarsAndLowerTownsNoPowerUps()
		{
			// The Facebook share boost: two stars instead of one.
			GameRun run = Before(5, 0, "PowerUpBoost=1");
			string output = Play(run, MAP_TO_TOWN_5 + SHOP_CONTINUE + "wait 11\n" + CHAMOMILE + "screen\n", "MapScene");
			Assert.Equal(5, Count(Shot(output, 1), "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"));

			// Town 2 is below every power-up's town: no buttons, and a click there does nothing.
			GameRun low = Before(2, 0);
			string screen = Shot(Play(low, MapToTownTwo(0) + SHOP_CONTINUE + "wait 6\n" + CHAMOMILE + "screen\n", "MapScene"), 1);
			Assert.DoesNotContain("powerup_", screen);
			Assert.DoesNotContain("PowerupsWindow", screen);
		}
	}
}
