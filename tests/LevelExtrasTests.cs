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

		// ---------------------------------------------------------------- side quests

		// Town 2's levels run 40 s with one customer who comes too late; the day then ends on the
		// clock and the summary is up 15 s later. Continue goes to the map, saving a won day.
		const string DAY_OVER = "wait 50\nscreen\n";
		const string SUMMARY_CONTINUE = "click 512 211\nwait 1\n";

		/// <summary>The quest's level played without doing the quest: no reward, at most the no-mess bonus, day lost.</summary>
		static void AssertQuestFailed(int levelIndex, int noMessBonus)
		{
			GameRun run = AtLevel(2, levelIndex);
			string summary = Screen(Play(run, SHOP_CONTINUE + "wait 5\n" + DAY_OVER), "wait 50");
			Assert.Contains("text_totalvalue [", summary);
			Assert.Contains("text \"" + noMessBonus + "\"", summary);
			Assert.Contains("FunerariaSummary/result [726,314 48x48] sprite icon_failed", summary);
			Assert.Equal(noMessBonus, (int)GameRun.Get(Instance(run, "LevelManager"), "_totalScore"));
		}

		/// <summary>After Continue on a won day the level's score, reward included, is the profile's.</summary>
		static void AssertSaved(GameRun run, int levelIndex, int score)
		{
			object profile = GameRun.Call(Instance(run, "PlayerDataManager"), "GetActiveProfile");
			Assert.Equal(score, (int)GameRun.Call(profile, "GetScore", 2, levelIndex));
			Assert.Equal(score, (int)GameRun.Get(profile, "_money"));
		}

		[Fact]
		public void CleaningQuestPaysOnceBothStationsAreClean()
		{
			GameRun run = AtLevel(2, 0);
			string output = Play(run, SHOP_CONTINUE + "wait 8\nscreen\nclick 250 168\nwait 6\nscreen\nclick 450 168\nwait 7\nscreen\n"
				+ DAY_OVER + SUMMARY_CONTINUE);
			Assert.Contains("SideQuestHud(Clone)/icon [16,590 48x48] sprite sq_clean", Screen(output, "wait 8"));
			Assert.Contains("SideQuestHud(Clone)/text [85,598 48x32] text \"0/2\"", Screen(output, "wait 8"));
			Assert.Contains("text \"1/2\"", Screen(output, "wait 6"));
			string done = Screen(output, "wait 7");
			Assert.Contains("text \"2/2\"", done);
			Assert.Contains("MainHud/text_scorevalue [296,704 48x32] text \"$50\"", done);
			// The reward and the no-mess bonus make the day.
			Assert.Contains("FunerariaSummary/text_totalvalue [554,310 32x32] text \"75\"", Screen(output, "wait 50"));
			AssertSaved(run, 0, 75);

			AssertQuestFailed(0, 0);
		}

		[Fact]
		public void RepairQuestPaysWhenTheBrokenStationIsMended()
		{
			GameRun run = AtLevel(2, 1);
			string output = Play(run, SHOP_CONTINUE + "wait 8\nscreen\nclick 450 168\nwait 8\nscreen\n" + DAY_OVER + SUMMARY_CONTINUE);
			string broken = Screen(output, "wait 8");
			Assert.Contains("Stations/station5/repairbar(Clone)/fill [450,230 0x8]", broken);
			Assert.Contains("text \"0/1\"", broken);
			string mended = Screen(output, "wait 8", 2);
			Assert.DoesNotContain("repairbar", mended);
			Assert.Contains("text \"1/1\"", mended);
			Assert.Contains("text \"$60\"", mended);
			AssertSaved(run, 1, 85);

			AssertQuestFailed(1, 0);
		}

		[Fact]
		public void CollectQuestPaysForTheThreeKeepsakes()
		{
			GameRun run = AtLevel(2, 2);
			string output = Play(run, SHOP_CONTINUE + "wait 8\nscreen\nclick 90 518\nwait 1\nclick 704 595\nwait 1\nscreen\n"
				+ "click 934 77\nwait 1\nscreen\n" + DAY_OVER + SUMMARY_CONTINUE);
			string start = Screen(output, "wait 8");
			Assert.Contains("background/collect_town2(Clone)/urn [60,488 60x60] sprite urn", start);
			Assert.Contains("background/collect_town2(Clone)/hat [674,575 60x40] sprite hat", start);
			Assert.Contains("background/collect_town2(Clone)/photo [909,52 50x50] sprite photo", start);
			string two = Screen(output, "wait 1", 2);
			Assert.DoesNotContain("collect_town2(Clone)/hat", two);
			Assert.Contains("text \"2/3\"", two);
			string all = Screen(output, "wait 1", 3);
			Assert.Contains("text \"3/3\"", all);
			Assert.Contains("text \"$70\"", all);
			Assert.Contains("NotificationAssistant(Clone)/text [165,330 464x32] text \"All found! Finder's fee paid.\"", all);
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
			GameRun run = AtLevel(2, 3);
			string output = Play(run, SHOP_CONTINUE + "wait 6\n" + taps + "screen\n" + DAY_OVER + SUMMARY_CONTINUE);
			string caught = Screen(output, "frames 4", 120);
			Assert.Contains("SideQuestHud(Clone)/icon [16,590 48x48] sprite sq_moving", caught);
			Assert.Contains("text \"2/2\"", caught);
			Assert.Contains("text \"$80\"", caught);
			AssertSaved(run, 3, 105);

			AssertQuestFailed(3, 25);
		}

		[Fact]
		public void ProtectedMayorPaysAndAnAttackedOneLosesTheDay()
		{
			// The VIP window comes once Bonnie is in; the wrestler is then carried in and is
			// put in the casket before it wakes, and Bonnie pulls the lever.
			const string VIP_OK = "wait 8\nscreen\nclick 512 211\nwait 8\n";
			GameRun run = AtLevel(2, 4);
			string output = Play(run, SHOP_CONTINUE + VIP_OK + "down 650 170\nmove 400 250\nmove 150 330\nup 120 338\n"
				+ "wait 0.5\nclick 450 500\nwait 11\nscreen\n" + SUMMARY_CONTINUE);
			string intro = Screen(output, "wait 8");
			Assert.Contains("NewZombieWindow/text_title [368,560 288x32] text \"A VIP is visiting!\"", intro);
			Assert.Contains("NewZombieWindow/zombie_1 [349,339 96x128] sprite mayor", intro);
			Assert.Contains("PROTECT_VIP/vip_town2(Clone)/vip/sidequest_ani/sidequest_ani_0 [211,384 80x120] sprite mayor_scared", intro);
			string summary = Screen(output, "wait 11");
			Assert.Contains("sidequest_ani_0 [211,384 80x120] sprite mayor_thankful", summary);
			Assert.Contains("FunerariaSummary/text_prepared [579,483 96x32] text \"1 of 1\"", summary);
			Assert.Contains("FunerariaSummary/text_totalvalue [546,310 48x32] text \"155\"", summary);
			AssertSaved(run, 4, 155);

			// Left alone, the wrestler wakes and goes for the mayor: two hits and the day is lost.
			GameRun lost = AtLevel(2, 4);
			string failed = Screen(Play(lost, SHOP_CONTINUE + VIP_OK + "wait 20\nscreen\n"), "wait 20");
			Assert.Contains("sidequest_ani_0 [211,384 80x120] sprite mayor_faint", failed);
			Assert.Contains("FunerariaSummary/text_title [384,552 256x32] text \"The VIP fainted!\"", failed);
			Assert.Contains("FunerariaSummary/result [726,314 48x48] sprite icon_failed", failed);
			Assert.Contains("FunerariaSummary/text_totaltitle [320,306 384x64] text \"The mayor was attacked.", failed);
			Assert.Contains("FunerariaSummary/button_retry/text", failed);
			Assert.Equal(0, (int)GameRun.Get(Instance(lost, "LevelManager"), "_totalScore"));
		}

		// ---------------------------------------------------------------- power-ups

		[Fact]
		public void AnvilKnocksOutTheLooseZombieAndItsCrateOpensForMoreTime()
		{
			// Town 5, level 1: the wrestler wakes up at once and goes after Bonnie.
			GameRun run = AtLevel(5, 0);
			string output = Play(run, SHOP_CONTINUE + "wait 20\nscreen\n" + ANVIL + "wait 2\nscreen\n"
				+ "click 587 242\nwait 0.3\nscreen\nwait 2\nscreen\n");
			string before = Screen(output, "wait 20");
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
			// About 20 s of the day have gone, less the 10 s of the bonus.
			float elapsed = (float)GameRun.Get(hud, "_currentTime");
			Assert.InRange(elapsed, 9f, 11f);
		}

		[Fact]
		public void ChamomileAddsAStarAndTheGramophoneHoldsPatience()
		{
			GameRun run = AtLevel(5, 0);
			string output = Play(run, SHOP_CONTINUE + "wait 11\nscreen\n" + CHAMOMILE + "screen\n" + GRAMOPHONE
				+ "screen\nwait 9\nscreen\nwait 6\nscreen\n");
			Assert.Equal(3, Count(Screen(output, "wait 11"), "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"));
			string calmed = Screen(output, "click 224 384");
			Assert.Equal(4, Count(calmed, "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"));
			Assert.DoesNotContain("powerup_1", calmed);

			// Frozen (blue) for the ten seconds of bonuscrate_time, then counting down again.
			string frozen = Screen(output, "click 224 384", 2);
			Assert.Equal(4, Count(frozen, "Grandma/patience_halo/star\\d \\S+ \\S+ sprite blue"));
			Assert.Equal(4, Count(Screen(output, "wait 9"), "Grandma/patience_halo/star\\d \\S+ \\S+ sprite blue"));
			string later = Screen(output, "wait 6");
			Assert.Equal(0, Count(later, "sprite blue"));
			Assert.InRange(Count(later, "Grandma/patience_halo/star\\d \\S+ \\S+ sprite yellow"), 1, 4);
		}

		[Fact]
		public void SharedGameGivesChamomileTwoStarsAndLowerTownsNoPowerUps()
		{
			// The Facebook share boost: two stars instead of one.
			GameRun run = AtLevel(5, 0, "PowerUpBoost=1");
			string output = Play(run, SHOP_CONTINUE + "wait 11\n" + CHAMOMILE + "screen\n");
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
