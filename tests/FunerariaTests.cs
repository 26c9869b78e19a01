using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The funeral home levels, started from the map as the game does: load, the upgrade shop,
	/// entrance, play with dragged customers, the end and its summary, the pause menu and the first
	/// level's tutorial.
	/// </summary>
	public class FunerariaTests
	{
		// From a fresh save: intro, main menu, Play, Normal mode, OK, town 1 opened on the map.
		const string NEW_PROFILE_TO_TOWN_1 = GameRun.TO_MENU
			+ "click 512 415\nwait 2\nclick 512 269\nclick 378 192\nwait 6\n" + GameRun.CLOSE_MAP_TUTORIAL + "click 282 422\nwait 3\n";
		// A later start on a saved profile: the intro runs out, Play, town 1.
		const string SAVED_TO_TOWN_1 = GameRun.SAVED_TO_MAP + "click 282 422\nwait 3\n";
		// Level 1 with its story skipped: the new customer's card comes down; closed, the doors open
		// and the first tutorial page is up.
		const string LEVEL_1_CARD = "click 166 346\nwait 3\nclick 128 48\nwait 7\n";
		const string CARD_OK = "click 512 211\nwait 4\n";
		const string LEVEL_1 = LEVEL_1_CARD + CARD_OK;
		// Level 2 on the map: the first tap selects it, the second opens its upgrade shop.
		const string LEVEL_2_SHOP = "click 282 346\nwait 1\nclick 282 346\nwait 5\n";
		// Shop left, the new customer's card closed, the doors open.
		const string SHOP_TO_PLAY = "click 896 58\nwait 7\nclick 512 211\nwait 3\n";
		const string TUTORIAL_PAGES = "click 512 300\nwait 0.5\nclick 512 300\nwait 3\n";
		// The first customer picked up from the far stretcher, dropped on the chemical bath and the
		// bath tapped: Bonnie treats them.
		const string FIRST_PICKED_UP = "down 650 170\nmove 400 170\n";
		const string FIRST_TO_BATH = "move 250 170\nup 250 170\nwait 0.5\nclick 250 168\nwait 7\n";
		// Past the page, onto the bone table (tapped); then past two pages, picked up for the casket,
		// dropped in and the casket tapped: Bonnie pulls the lever.
		const string BATH_TO_BONES = "click 512 300\nwait 1\ndown 250 200\nmove 450 170\nup 450 170\nwait 0.5\nclick 450 168\nwait 7\n";
		const string BONES_PICKED_UP = "click 512 300\nwait 1\nclick 512 300\nwait 1\ndown 450 200\nmove 120 338\n";
		const string INTO_CASKET = "up 120 338\nclick 120 338\nwait 6\n";
		// Past the page, the second customer onto the bath (tapped); its flashing timer tapped.
		const string SECOND_TO_BATH = "click 512 300\nwait 1\ndown 650 170\nmove 250 170\nup 250 170\nwait 0.5\nclick 250 168\nwait 3\n";
		const string TIMER = "click 345 245\nwait 4.5\n";
		// It leaves the bath messy: into the casket, then the empty bath tapped: Bonnie cleans it.
		const string CASKET_AND_CLEAN = "down 250 200\nmove 120 338\nup 120 338\nclick 120 338\nwait 5\nclick 250 168\nwait 6\n";
		// Past the page, the third customer wakes up; tapped, Bonnie knocks it out, then it is
		// carried to the casket from where it fell.
		const string WHACK_AND_CASKET = "click 512 300\nwait 5\nclick 622 435\nwait 3\nclick 900 600\nwait 1\n"
			+ "down 482 435\nmove 300 400\nmove 120 338\nup 120 338\nclick 120 338\nwait 12\n";
		const string FIRST_LEVEL = FIRST_PICKED_UP + FIRST_TO_BATH + BATH_TO_BONES + BONES_PICKED_UP + INTO_CASKET + SECOND_TO_BATH + TIMER
			+ CASKET_AND_CLEAN + WHACK_AND_CASKET;
		const string SUMMARY_CONTINUE = "click 512 211\nwait 6\n";
		const string PAUSE = "click 957 720\nwait 1\n";
		const string CONFIRM_OK = "click 378 250\nwait 5\n";

		[Fact]
		public void FirstLevelTutorialWalksTheCustomersThroughTheStationsAndEndsWithTheSummary()
		{
			GameRun run = new GameRun();
			string output = run.Play(NEW_PROFILE_TO_TOWN_1 + LEVEL_1_CARD + "screen\n" + CARD_OK + "screen\n" + TUTORIAL_PAGES + "screen\n"
				+ FIRST_PICKED_UP + "screen\n" + FIRST_TO_BATH + "screen\n" + BATH_TO_BONES + "screen\n" + BONES_PICKED_UP + "screen\n"
				+ INTO_CASKET + "screen\n" + SECOND_TO_BATH + "screen\n" + TIMER + "screen\n" + CASKET_AND_CLEAN + "screen\n"
				+ WHACK_AND_CASKET + "screen\n" + SUMMARY_CONTINUE + GameRun.CLOSE_MAP_TUTORIAL + "screen\n");
			string[] screens = Screens(output);
			Assert.DoesNotContain("Exception", output);
			Shows(screens[0], "NewZombieWindow/text_title", "text \"New customer: the Tourist\"");
			// The doors open on the level's notice and the tutorial's greeting.
			Shows(screens[1], "NotificationLevel(Clone)/text", "text \"Level 1\"");
			Shows(screens[1], "TutorialWindow/text_continue", "text \"Tap to continue\"");
			// Then it points at the first customer on its stretcher, who wants the chemical bath; picked
			// up, the page says to drop them there and tap it.
			Assert.Contains("text \"This customer wants the", screens[2]);
			Assert.Contains("TutorialArrow(Clone)", screens[2]);
			Assert.Contains("text \"Drop them on the \nChemical Bath", screens[3]);
			// Treated, the customer wants the bone table; set, the casket.
			Assert.Contains("text \"All clean!", screens[4]);
			Assert.Contains("Tourist/queue_icon [230,160 40x40] sprite 5", screens[4]);
			Assert.Contains("text \"The bones are set!", screens[5]);
			Assert.Contains("Tourist/queue_icon [430,160 40x40] sprite 2", screens[5]);
			// Carried to the casket, the page says to drop them in and tap it; launched, the tip.
			Assert.Contains("text \"Drag the customer into \nthe casket, then tap", screens[6]);
			Assert.Contains("text \"Well done!", screens[7]);
			// The second customer's task on the bath has a speed bonus: the page points at its timer,
			// which waits until tapped.
			Assert.Contains("text \"A speed bonus!", screens[8]);
			Assert.Contains("Stations/station4/timer_Chemical Bath/bg", screens[8]);
			// The task done, the bath is messy: the page says to clean it, and when Bonnie does, that a
			// messy station takes no one.
			Shows(screens[9], "Stations/station4/sprite1", "sprite station4_1 tint 0.2,0.2,0.2");
			Assert.Contains("text \"The customer left the", screens[9]);
			Shows(screens[10], "Stations/station4/sprite1", "sprite station4_1");
			Assert.Contains("text \"A messy station takes", screens[10]);
			// All three served: 60 a patience star for each (two stars left on the woken one), 10 for each of
			// the three station tasks, plus the clean bonus.
			Shows(screens[11], "FunerariaSummary/text_prepared", "text \"3 of 3\"");
			Shows(screens[11], "FunerariaSummary/text_totalvalue", "text \"655\"");
			Shows(screens[11], "FunerariaSummary/result", "sprite icon_expert");
			Shows(screens[11], "FunerariaSummary/button_continue/text", "text \"Continue\"");
			Assert.Contains("scene MapScene", screens[12]);
			Shows(screens[12], "FocusedTown1(Clone)/level_1", "sprite normal_silver");

			object profile = Profile(run);
			Assert.Equal(655, (int)GameRun.Call(profile, "GetScore", 1, 0));
			Assert.Equal(655, (int)GameRun.Get(profile, "_money"));
			// Every tutorial of the level and its achievement are written to the save.
			string save = File.ReadAllText(Path.Combine(run.SaveFolder, "AndroidLoca.xml"));
			foreach (int id in new[] { 1, 2, 3, 18, 21 }) Assert.Contains("key=\"Tutorial_" + id + "\" value=\"1\"", save);
			Assert.Contains("key=\"A_ACHIEVEMENT1\" value=\"1\"", save);
		}

		[Fact]
		public void AWonLevelAndAWonChaseAreOnDiskAtTheNextStart()
		{
			GameRun run = new GameRun();
			run.Play(NEW_PROFILE_TO_TOWN_1 + LEVEL_1 + TUTORIAL_PAGES + FIRST_LEVEL + SUMMARY_CONTINUE);
			GameRun next = new GameRun(run.SaveFolder);
			string screen = Screens(next.Play(SAVED_TO_TOWN_1 + "screen\n"))[0];
			Shows(screen, "FocusedTown1(Clone)/level_1", "sprite normal_silver");
			Shows(screen, "FocusedTown1(Clone)/level_2", "sprite normal_unlocked");
			Assert.Equal(655, (int)GameRun.Get(Profile(next), "_money"));

			GameRun chase = MatchThreeTests.Chase(3);
			int money = (int)GameRun.Get(Profile(chase), "_money");
			string output = MatchThreeTests.PlayToSummary(chase, chase.More("screen"));
			chase.More(MatchThreeTests.ClickOn(output, "Match3Summary/button_continue") + "wait 2\n");
			int score = (int)GameRun.Call(Profile(chase), "GetMatchThreeScore", 3);
			Assert.True(score > 0);
			next = new GameRun(chase.SaveFolder);
			next.Play(GameRun.SAVED_TO_MENU);
			Assert.Equal(score, (int)GameRun.Call(Profile(next), "GetMatchThreeScore", 3));
			Assert.Equal(money + score, (int)GameRun.Get(Profile(next), "_money"));
		}

		[Fact]
		public void ShopBuysTheUpgradeTheMoneyCoversAndRefusesTheNext()
		{
			GameRun run = new GameRun(SaveAfterLevelOne());
			string output = run.Play(SAVED_TO_TOWN_1 + LEVEL_2_SHOP + "screen\n"
				+ "click 650 498\nwait 2\nscreen\nclick 378 211\nwait 2\nscreen\n"
				+ "click 120 188\nwait 2\nscreen\nclick 378 211\nwait 2\nscreen\n" + "click 896 58\nwait 3\n");
			string[] screens = Screens(output);
			Shows(screens[0], "UpgradeHud/text_cash", "text \"$625\"");
			// Unbought stations carry their price: the second casket and the freezer.
			Shows(screens[0], "UpgradeIndicator/text", "text \"$400\"");
			Shows(screens[0], "UpgradeIndicator/text", "text \"$300\"");
			Shows(screens[1], "UpgradeConfirmWindow/text_title", "text \"Freezer\"");
			Shows(screens[1], "UpgradeConfirmWindow/text_cost", "text \"$300\"");
			Shows(screens[2], "UpgradeHud/text_cash", "text \"$325\"");
			Assert.DoesNotContain("text \"$300\"", screens[2]);
			Shows(screens[3], "UpgradeConfirmWindow/text_cost", "text \"$400\"");
			Assert.Contains("Station is not affordable", output);
			Shows(screens[4], "UpgradeHud/text_cash", "text \"$325\"");
			Shows(screens[4], "UpgradeIndicator/text", "text \"$400\"");

			// Leaving the shop writes the purchase and the money left.
			string save = File.ReadAllText(Path.Combine(run.SaveFolder, "AndroidLoca.xml"));
			Assert.Contains("key=\"Money\" value=\"325\"", save);
			Assert.Contains("key=\"Station_12_0\" value=\"1\"", save);
			Assert.DoesNotContain("key=\"Station_2_1\" value=\"1\"", save);
			Assert.Contains("LogLevelStart: town 1  level 2", output);
		}

		// The chemical bath at level 1 opens the upgrade window with its next level's name and
		// confirm text.
		[Fact]
		public void ShopUpgradeWindowShowsTheStationsConfirmText()
		{
			GameRun run = new GameRun(SaveAfterLevelOne());
			string[] screens = Screens(run.Play(SAVED_TO_TOWN_1 + LEVEL_2_SHOP + "click 250 168\nwait 2\nscreen\n"));
			Shows(screens[0], "UpgradeConfirmWindow/text_title", "text \"Improved Chemical Bath\"");
			Assert.Matches("UpgradeConfirmWindow/text_description \\[[^\\]]*\\] text \"A bigger tub with\\s+fresh chemicals", screens[0]);
		}

		[Fact]
		public void FreezerTutorialShowsInTheSecondLevelsShopAndIsSavedWhenClosed()
		{
			GameRun run = new GameRun(SaveAfterLevelOne(false));
			string output = run.Play(SAVED_TO_TOWN_1 + LEVEL_2_SHOP + "screen\nclick 512 483\nwait 1\nscreen\nclick 650 498\nwait 2\nscreen\n");
			string[] screens = Screens(output);
			Assert.Contains("TutorialWindow/text_instructions [320,515 384x128] text \"The freezer is open!", screens[0]);
			Shows(screens[0], "TutorialWindow/text_continue", "text \"Tap to close\"");
			Assert.DoesNotContain("TutorialWindow/", screens[1]);
			Assert.Equal(1, (int)GameRun.Call(Profile(run), "GetTutorial", 19));
			// Closed, the shop takes taps again: the freezer's price.
			Shows(screens[2], "UpgradeConfirmWindow/text_title", "text \"Freezer\"");
		}

		[Fact]
		public void QueueTutorialWaitsForTwoTappedStationsThenBonnieWorksThemInTurn()
		{
			GameRun run = new GameRun(SaveAfterLevelOne(true, "Tutorial_4=1"));
			string output = run.Play(SAVED_TO_TOWN_1 + LEVEL_2_SHOP + SHOP_TO_PLAY + "wait 6\n"
				// The first customer into the casket, the second onto the chemical bath.
				+ "down 650 170\nmove 400 300\nmove 120 338\nup 120 338\nwait 0.5\ndown 650 300\nmove 400 200\nmove 250 170\nup 250 170\nwait 0.5\n"
				+ "screen\nclick 250 168\nwait 0.5\nscreen\nclick 120 338\nwait 0.5\nscreen\nclick 512 300\nwait 1\nscreen\n");
			string[] screens = Screens(output);
			// Two customers wait at stations: the page names both, and Bonnie stands still while the
			// first is tapped.
			Assert.Contains("text \"Customers wait at the \nCasket and the Chemical \nBath.", screens[0]);
			Assert.Contains("text \"Customers wait at the", screens[1]);
			Assert.Contains("Bonnie/bonnie_normal/bonnie_normal_0 [410,240 80x120]", screens[1]);
			// With the second tapped, the last page; closed, it is saved and Bonnie walks to her first task.
			Assert.Contains("text \"Bonnie keeps a list of", screens[2]);
			Shows(screens[2], "TutorialWindow/text_continue", "text \"Tap to close\"");
			Assert.DoesNotContain("TutorialWindow/", screens[3]);
			Assert.Matches("Bonnie/bonnie_normal/bonnie_normal_0 \\S+ \\S+ sprite walk", screens[3]);
			Assert.Equal(1, (int)GameRun.Call(Profile(run), "GetTutorial", 4));
		}

		[Fact]
		public void CustomersLeftAloneEscapeAfterClosingTimeAndTheLevelFails()
		{
			GameRun run = new GameRun(SaveAfterLevelOne());
			string output = run.Play(SAVED_TO_TOWN_1 + LEVEL_2_SHOP + SHOP_TO_PLAY + "wait 60\nscreen\nwait 40\nscreen\nclick 646 211\nwait 6\nscreen\n");
			string[] screens = Screens(output);
			// The clock has run out: the shop is closed, the last customers are still inside.
			Assert.Contains("MainHud/closed", screens[0]);
			Assert.Contains("ZombieManager/Tourist", screens[0]);
			Assert.Contains("zombie_escaped:True", output);
			Shows(screens[1], "FunerariaSummary/text_prepared", "text \"0 of 4\"");
			Shows(screens[1], "FunerariaSummary/result", "sprite icon_failed");
			Shows(screens[1], "FunerariaSummary/button_retry/text", "text \"Retry\"");
			Assert.DoesNotContain("button_continue", screens[1]);
			Assert.Contains("level_failed", output);

			// Map leaves without saving a score.
			Assert.Contains("scene MapScene", screens[2]);
			Assert.Equal(0, (int)GameRun.Call(Profile(run), "GetScore", 1, 1));
		}

		// Town 4's first level, from the map: its funeral home and door load, its four customers
		// come within the day and, each carried to its stations and the casket, win it; the summary's
		// Continue opens the town's next level on the map.
		[Fact]
		public void TownFourLevelIsWonByPlayAndOpensTheNext()
		{
			GameRun run = new GameRun(GameRun.SaveWithScores(4, 0, GameRun.MAP_TUTORIALS_DONE.Concat(GameRun.UPGRADE_TUTORIALS_DONE)
				.Concat(GameRun.LEVEL_TUTORIALS_DONE).Concat(new[] { "GameMode=2", "Tutorial_1=1", "Tutorial_2=1", "Tutorial_3=1", "Tutorial_24=1", "ZombieSeen_1=1", "ZombieSeen_2=1" }).ToArray()));
			const string INTO_CASKET_FROM = "down {0}\nmove 120 338\nup 120 338\nclick 120 338\n";
			string output = run.Play("wait 3\nclick 877 288\nwait 1\nclick 166 346\nwait 2\nclick 128 48\nwait 5\nscreen\nclick 896 58\nwait 11\n"
				+ string.Format(INTO_CASKET_FROM, "650 170") + "wait 4\ndown 650 170\nmove 250 170\nup 250 170\nclick 250 168\nwait 8\n"
				+ "down 650 170\nmove 450 170\nup 450 170\nclick 450 168\n" + string.Format(INTO_CASKET_FROM, "250 200") + "wait 6\n"
				+ string.Format(INTO_CASKET_FROM, "450 200") + "wait 6\n" + string.Format(INTO_CASKET_FROM, "650 170") + "wait 30\nscreen\n"
				+ SUMMARY_CONTINUE + "screen\n", "--scene", "MapScene");
			string[] screens = Screens(output);
			Assert.DoesNotContain("Error", output);
			Assert.Contains("background/town4/animated door/door4/door4_0", screens[0]);
			Shows(screens[1], "FunerariaSummary/text_prepared", "text \"4 of 4\"");
			Shows(screens[1], "FunerariaSummary/result", "sprite icon_perfect");
			Shows(screens[2], "FocusedTown4(Clone)/level_2", "sprite normal_unlocked");
			Assert.True((int)GameRun.Call(Profile(run), "GetScore", 4, 0) >= 400);
		}

		[Fact]
		public void WrongDropReturnsTheCustomerAndTheNextStretcherWalksToTheFreedPlace()
		{
			GameRun run = new GameRun(SaveAfterLevelOne());
			string watch = "";
			for (int i = 0; i < 8; i++) watch += "wait 0.4\nscreen\n";
			string output = run.Play(SAVED_TO_TOWN_1 + LEVEL_2_SHOP + SHOP_TO_PLAY + "wait 6\nscreen\n"
				// Onto the lever: not the casket it asked for.
				+ "down 650 170\nmove 450 400\nmove 450 500\nup 450 500\nwait 0.5\nscreen\n"
				+ "down 650 170\nmove 400 300\nmove 120 338\nup 120 338\n" + watch);
			string[] screens = Screens(output);
			Regex far = new Regex("zombie1[a-c]?_0 \\[615,118 70x110\\] sprite state1");
			Assert.Matches(far, screens[0]);
			// Back on its stretcher at the far place.
			Assert.Matches(far, screens[1]);
			Assert.Matches(new Regex("zombie1[a-c]?_0 \\[85,319 70x110\\] sprite casket1"), screens[2]);
			// Its stretcher is lifted away and the other one, still carrying its customer, moves over
			// the floor to the farther place instead of coming back in through the door.
			for (int i = 2; i < screens.Length; i++)
			{
				Assert.DoesNotMatch(new Regex("zombie1[a-c]?_0 \\[815,[0-9]+ 70x110\\] sprite state1"), screens[i]);
			}
			Assert.Matches(far, screens[screens.Length - 1]);
		}

		[Fact]
		public void PauseMenuResumesOpensOptionsRestartsAndLeaves()
		{
			GameRun run = new GameRun();
			string output = run.Play(NEW_PROFILE_TO_TOWN_1 + LEVEL_1 + TUTORIAL_PAGES + PAUSE + "screen\n"
				+ "key Escape\nwait 1\nscreen\n" + "key Escape\nwait 1\nclick 512 430\nwait 1\nscreen\n"
				+ "click 378 223\nwait 1\nclick 512 361\nwait 1\nscreen\n" + CONFIRM_OK + "screen\n");
			string[] screens = Screens(output);
			Shows(screens[0], "PauseWindow/button_resume/text", "text \"Resume\"");
			Assert.DoesNotContain("PauseWindow", screens[1]);
			Assert.Contains("MainHud/button_pause", screens[1]);
			Assert.Contains("OptionsWindow/button_ok", screens[2]);
			Shows(screens[3], "ConfirmationWindow/text_title", "text \"Retry\"");
			// Restarted: the level loads again, without its story, into the first tutorial page.
			Assert.Contains("level_restarted", output);
			Assert.Contains("scene InteriorScene", screens[4]);
			Assert.DoesNotContain("scene CutScene", screens[4]);

			output = new GameRun().Play(NEW_PROFILE_TO_TOWN_1 + LEVEL_1 + TUTORIAL_PAGES + PAUSE + "click 512 292\nwait 1\n" + CONFIRM_OK + "screen\n");
			Assert.Contains("scene MapScene", Screens(output)[0]);
			output = new GameRun().Play(NEW_PROFILE_TO_TOWN_1 + LEVEL_1 + TUTORIAL_PAGES + PAUSE + "click 512 223\nwait 1\n" + CONFIRM_OK + "screen\n");
			Assert.Contains("scene MainMenuScene", Screens(output)[0]);
		}

		[Fact]
		public void SkippedTutorialLetsTheCustomersInAndCountsAsDone()
		{
			GameRun run = new GameRun();
			string output = run.Play(NEW_PROFILE_TO_TOWN_1 + LEVEL_1 + "click 685 343\nwait 4\nscreen\n");
			string screen = Screens(output)[0];
			Assert.DoesNotContain("TutorialWindow", screen);
			Assert.Contains("ZombieManager/Tourist", screen);
			object profile = Profile(run);
			for (int id = 1; id <= 3; id++) Assert.Equal(1, (int)GameRun.Call(profile, "GetTutorial", id));
		}

		/// <summary>
		/// A save whose profile has played the first level (its score, money and tutorials; the other
		/// level tutorials done but the unseen one), written by the game's own save.
		/// </summary>
		static string SaveAfterLevelOne(bool upgradeTutorialsSeen = true, string unseen = "")
		{
			GameRun run = new GameRun();
			run.Play(NEW_PROFILE_TO_TOWN_1);
			object profile = Profile(run);
			GameRun.Call(profile, "SaveScore", 1, 0, 625);
			for (int id = 1; id <= 3; id++) GameRun.Call(profile, "SaveTutorial", id, 1);
			run.TutorialsDone(GameRun.LEVEL_TUTORIALS_DONE.Where(key => key != unseen).ToArray());
			if (upgradeTutorialsSeen) run.TutorialsDone(GameRun.UPGRADE_TUTORIALS_DONE);
			GameRun.Call(profile, "SetNewZombieAsSeen", 1);
			GameRun.Call(profile, "Save", false);
			return run.SaveFolder;
		}

		static object Profile(GameRun run)
		{
			return GameRun.Call(run.Call("PlayerDataManager", "GetInstance"), "GetActiveProfile");
		}

		/// <summary>The listings printed by each `screen` command, in order.</summary>
		static string[] Screens(string output)
		{
			string[] parts = output.Split("> screen\n");
			string[] screens = new string[parts.Length - 1];
			for (int i = 1; i < parts.Length; i++)
			{
				int end = parts[i].IndexOf("\n> ", StringComparison.Ordinal);
				screens[i - 1] = end < 0 ? parts[i] : parts[i].Substring(0, end);
			}
			return screens;
		}

		/// <summary>The screen listing has the object at that path showing that sprite or text.</summary>
		static void Shows(string screen, string path, string shown)
		{
			Assert.Matches(new Regex("(^|\n)[^\n]*" + Regex.Escape(path) + " \\[[^\\]]*\\] " + Regex.Escape(shown) + "\r?(\n|$)"), screen);
		}

		/// <summary>
		/// Town 5's second level: the Gravedigger (mess chance 1) leaves the chemical station dark and
		/// messy after its task; once it is gone the next customer dropped there goes back to its
		/// stretcher until the tapped station is cleaned by Bonnie, then it is taken and worked on.
		/// </summary>
		[Fact]
		public void MessyStationRefusesTheNextCustomerUntilCleaned()
		{
			GameRun run = new GameRun();
			File.WriteAllText(Path.Combine(run.SaveFolder, "GM2AppData.xml"),
				"<data><entry key=\"Active_User\" value=\"Player\"/><entry key=\"All_Players\" value=\":Player\"/></data>");
			string keys = "";
			foreach (string key in new[] { "CurrentLevel", "Tutorial_1", "Tutorial_2", "Tutorial_3", "ZombieSeen_1", "ZombieSeen_2" }
				.Concat(GameRun.LEVEL_TUTORIALS_DONE.Select(done => done.Split('=')[0])))
				keys += "<entry key=\"" + key + "\" value=\"1\"/>";
			File.WriteAllText(Path.Combine(run.SaveFolder, "Player.xml"),
				"<data><entry key=\"GameMode\" value=\"2\"/><entry key=\"CurrentTown\" value=\"5\"/>" + keys + "</data>");
			// The customer on the near stretcher dropped on the station, which is tapped to send Bonnie.
			const string TO_STATION = "down 650 173\nmove 450 170\nmove 250 170\nup 250 170\nwait 0.5\n";
			const string TAP_STATION = "click 250 168\n";
			string output = run.Play("wait 3\nclick 896 58\nwait 8\nscreen\n" + CARD_OK + "wait 2\n" + TO_STATION + TAP_STATION + "wait 7\nscreen\n"
				+ "down 250 216\nmove 180 280\nmove 120 338\nup 120 338\nwait 0.5\nclick 450 500\nwait 4\n" + TO_STATION + "wait 0.5\nscreen\n"
				+ TAP_STATION + "wait 5.5\nscreen\n" + TO_STATION + TAP_STATION + "wait 7\nscreen\n", "--scene", "InteriorScene");
			string[] screens = Screens(output);
			Assert.DoesNotContain("Exception", output);
			Shows(screens[0], "NewZombieWindow/text_title", "text \"New customer: the Gravedigger\"");
			// Its task done, the Gravedigger waits for the casket on the darkened station.
			Shows(screens[1], "Stations/station4/sprite1", "sprite station4_1 tint 0.2,0.2,0.2");
			Assert.Contains("Gravedigger/queue_icon [230,160 40x40] sprite 2", screens[1]);
			// Launched, it leaves the station empty and messy: Grandma is refused and lies on her
			// stretcher again, still asking for the station.
			Shows(screens[2], "Stations/station4/sprite1", "sprite station4_1 tint 0.2,0.2,0.2");
			Assert.DoesNotContain("Gravedigger", screens[2]);
			Assert.Contains("Grandma/queue_icon [630,117 40x40] sprite 4", screens[2]);
			// Tapped, the station is cleaned; then Grandma is taken and worked on there.
			Shows(screens[3], "Stations/station4/sprite1", "sprite station4_1");
			Shows(screens[4], "Stations/station4/sprite1", "sprite station4_1");
			Assert.Contains("Grandma/zombie2/zombie2_0 [215,161 70x110]", screens[4]);
			Assert.Contains("Grandma/queue_icon [230,160 40x40] sprite 2", screens[4]);
		}

		/// <summary>
		/// The same level with butler 1 upgraded and placed at the chemical station: he works the
		/// Gravedigger there himself, and once it is launched cleans the messy station untapped.
		/// </summary>
		[Fact]
		public void UpgradedButlerCleansTheMessyStation()
		{
			GameRun run = new GameRun(GameRun.SaveWithScores(0, 0, new[] { "GameMode=2", "CurrentTown=5", "CurrentLevel=1", "Tutorial_1=1",
				"Tutorial_2=1", "Tutorial_3=1", "ZombieSeen_1=1", "ZombieSeen_2=1", "AssistantPart_1_0=1", "AssistantPart_1_1=1",
				"AssistantPart_1_2=1", "AssistantPart_1_3=1", "AssistantPart_1_4=1", "Assistant_1=2", "AssistantStation_1=4" }
				.Concat(GameRun.LEVEL_TUTORIALS_DONE).ToArray()));
			string output = run.Play("wait 3\nclick 896 58\nwait 8\n" + CARD_OK + "wait 2\ndown 650 173\nmove 450 170\nmove 250 170\nup 250 170\n"
				+ "wait 7.5\nscreen\ndown 250 216\nmove 180 280\nmove 120 338\nup 120 338\nwait 0.5\nclick 450 500\nwait 1\nscreen\nwait 3\nscreen\n",
				"--scene", "InteriorScene");
			string[] screens = Screens(output);
			Assert.DoesNotContain("Exception", output);
			Shows(screens[0], "Stations/station4/sprite1", "sprite station4_1 tint 0.2,0.2,0.2");
			Assert.Contains("Gravedigger/queue_icon [230,160 40x40] sprite 2", screens[0]);
			Assert.Contains("Assistant-Igor/assistant_images/assistant4_0 [200,110 100x140] sprite assistant4_work_u", screens[1]);
			Shows(screens[2], "Stations/station4/sprite1", "sprite station4_1");
		}
	}
}
