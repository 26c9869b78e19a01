using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The eight microgames, each opened the way the game does: in a town 3 level started from the
	/// map (levels 13-16 hold two microgame stations each) a zombie is dragged from its stretcher
	/// onto its microgame station and Bonnie is sent there; the station's window then plays to a
	/// win or to a time-out.
	/// </summary>
	public class MicrogameTests
	{
		// The map: town 3's panel.
		const string TO_TOWN_3 = "wait 3\nclick 550 230\nwait 1\n";
		// Upgrade shop: Continue; then both zombies are carried in and wait on the stretchers.
		const string START = "wait 8\nclick 896 58\nwait 12\n";
		// The first zombie (lower stretcher) onto station A, the second (upper) onto station B; Bonnie
		// is sent to the station and the window opens.
		const string TO_A = "down 650 173\nmove 450 170\nmove 250 170\nup 250 170\nwait 0.5\nclick 250 168\nwait 4\n";
		const string TO_B = "down 650 303\nmove 550 250\nmove 450 170\nup 450 170\nwait 0.5\nclick 450 168\nwait 4\n";
		// After the window closes: the zombie from station A or B into the casket, then the lever.
		const string OFF_A = "down 250 216\nmove 180 280\nmove 120 338\nup 120 338\nwait 0.5\nclick 450 500\nwait 6\nscreen\n";
		const string OFF_B = "down 450 216\nmove 300 280\nmove 120 338\nup 120 338\nwait 0.5\nclick 450 500\nwait 6\nscreen\n";
		const string TIME_OUT = "wait 9\nscreen\nwait 4\nscreen\n";


		// A player past towns 1 and 2 (their tutorials, the microgames' unless not, and first customers seen) and the town 3 levels
		// before this one picks it on the map's town 3 panel: the first level is already selected, a
		// later one is selected by its first tap.
		static GameRun StartLevel(int level, bool microgameTutorialsSeen = true)
		{
			int index = level - 13;
			GameRun run = new GameRun(GameRun.SaveWithScores(3, index, GameRun.MAP_TUTORIALS_DONE.Concat(new[] { "GameMode=2",
				"Tutorial_1=1", "Tutorial_2=1", "Tutorial_3=1", "ZombieSeen_1=1", "ZombieSeen_2=1" }).Concat(GameRun.LEVEL_TUTORIALS_DONE)
				.Concat(microgameTutorialsSeen ? GameRun.MICROGAME_TUTORIALS_DONE : new string[0]).ToArray()));
			string tap = "click " + (166 + 115 * index) + " 346\nwait 1\n";
			// The first level opens with the town's story scene: Skip.
			run.Play(TO_TOWN_3 + (index == 0 ? "" : tap) + tap + "wait 1\n" + (index == 0 ? "click 128 48\nwait 2\n" : "") + START, "--scene", "MapScene");
			return run;
		}

		// The money shown on the HUD in the last screen listing.
		static int Score(string output)
		{
			string mark = "MainHud/text_scorevalue";
			int at = output.LastIndexOf(mark);
			int from = output.IndexOf("\"$", at) + 2;
			return int.Parse(output.Substring(from, output.IndexOf('"', from) - from));
		}

		static object Zombie(GameRun run, int index)
		{
			object list = GameRun.Get(run.Call("ZombieManager", "GetInstance"), "_zombieList");
			return ((System.Collections.IList)list)[index];
		}

		/// <summary>
		/// Plays one microgame at a station: won with the given input, the window says "Perfect!" and
		/// closes, the zombie's next stop is the casket and sending it off pays the microgame bonus;
		/// left alone, the window shows the lose animation when its time runs out, closes, and the
		/// zombie goes on to the casket without the bonus.
		/// </summary>
		static void Play(int level, bool stationA, string window, string win)
		{
			string to = stationA ? TO_A : TO_B;
			string off = stationA ? OFF_A : OFF_B;
			int index = stationA ? 0 : 1;

			GameRun run = StartLevel(level);
			string opened = run.More(to + "screen\n");
			Assert.Contains(window + "/common_bg", opened);
			string won = run.More(win + "wait 0.3\nscreen\n");
			Assert.Contains("text \"Perfect!\"", won);
			Assert.Contains(window + "/timer/ultra_loca", won);
			string after = run.More("wait 3\nscreen\n");
			Assert.DoesNotContain(window + "/", after);
			Assert.Contains((stationA ? "queue_icon [230,160 40x40]" : "queue_icon [430,160 40x40]") + " sprite 2", after);
			Assert.Equal(1, (int)GameRun.Get(Zombie(run, index), "_queueIndex"));
			Assert.Equal(20, (int)GameRun.Get(Zombie(run, index), "_totalBill"));
			int paid = Score(run.More(off));

			GameRun late = StartLevel(level);
			late.More(to);
			string timedOut = late.More(TIME_OUT);
			Assert.Contains(window + "/timer/omz", timedOut);
			Assert.DoesNotContain("Perfect!", timedOut);
			Assert.Equal(1, (int)GameRun.Get(Zombie(late, index), "_queueIndex"));
			Assert.Equal(10, (int)GameRun.Get(Zombie(late, index), "_totalBill"));
			Assert.DoesNotContain(window + "/", timedOut.Substring(timedOut.LastIndexOf("scene InteriorScene")));
			int paidLate = Score(late.More(off));
			Assert.True(paidLate > 0 && paid > paidLate, paid + " " + paidLate);
		}

		[Fact]
		public void TheFirstRoundAtAStationShowsItsTutorialUntilItEndsAndSavesItAsDone()
		{
			GameRun run = StartLevel(13, false);
			string opened = run.More(TO_A + "screen\n");
			Assert.Contains("ChemicalZ/common_bg", opened);
			Assert.Contains("TutorialWindow/text_instructions", opened);
			Assert.Contains("Chemicals: tap the", opened);
			// The window stands further right to leave the tutorial room, so its pipes are tapped there.
			Assert.Contains("ChemicalZ/grids/grid_2x2/pipe_top_left [498,342 ", opened);
			string won = run.More("click 618 462\nwait 0.3\nclick 867 462\nwait 0.3\nscreen\n");
			Assert.Contains("text \"Perfect!\"", won);
			string after = run.More("wait 3\nscreen\n");
			Assert.DoesNotContain("TutorialWindow/", after);
			Assert.DoesNotContain("ChemicalZ/", after);
			Assert.Equal(1, GameRun.Call(run.Profile(), "GetTutorial", 7));
		}

		[Fact]
		public void ChemicalPipes()
		{
			Play(13, true, "ChemicalZ", "click 388 462\nwait 0.3\nclick 636 462\n");
		}

		[Fact]
		public void FixBones()
		{
			Play(13, false, "FixBones", "click 512 315\nwait 0.2\nclick 512 315\nwait 0.2\nclick 374 315\nwait 0.2\nclick 650 315\n");
		}

		[Fact]
		public void Feeding()
		{
			Play(14, true, "FeedingGame", "click 120 453\nwait 0.6\nclick 282 453\nwait 0.6\n");
		}

		[Fact]
		public void CleansingTheCorpse()
		{
			Play(14, false, "CleansingGame", "click 282 361\nwait 0.2\nclick 512 361\nwait 0.2\nclick 570 223\n");
		}

		[Fact]
		public void Toothbrush()
		{
			Play(15, true, "Toothbrush", "down 328 223\nmove 420 292\nmove 516 364\nmove 604 292\nmove 700 220\nup 700 220\n");
		}

		[Fact]
		public void FlowerArrangement()
		{
			Play(16, true, "FlowerArrangement", "click 351 107\nwait 0.5\nclick 512 107\nwait 0.5\n");
		}

		[Fact]
		public void Photo()
		{
			Play(15, false, "PhotoGame", "click 765 131\n");
		}

		[Fact]
		public void Makeup()
		{
			Play(16, false, "MakeupGame", "click 788 338\nwait 0.5\n");
		}

		// Both customers of town 3's first level won at their microgames and sent off: the summary's
		// perfect day is the map's gold cup, and the next level is open.
		[Fact]
		public void APerfectDayWinsTheCupAndOpensTheNextLevel()
		{
			GameRun run = StartLevel(13);
			// Once the first customer is gone, the second lies on the lower stretcher.
			string output = run.More(TO_A + "click 388 462\nwait 0.3\nclick 636 462\nwait 3\n" + OFF_A
				+ "down 650 173\nmove 550 250\nmove 450 170\nup 450 170\nwait 0.5\nclick 450 168\nwait 4\n"
				+ "click 512 315\nwait 0.2\nclick 512 315\nwait 0.2\nclick 374 315\nwait 0.2\nclick 650 315\nwait 3\n" + OFF_B
				+ "wait 15\nscreen\nclick 512 211\nwait 6\nscreen\n");
			Assert.Contains("FunerariaSummary/text_prepared [579,483 96x32] text \"2 of 2\"", output);
			Assert.Contains("FunerariaSummary/result [726,314 48x48] sprite icon_perfect", output);
			Assert.Contains("FocusedTown3(Clone)/level_1 [118,298 96x96] sprite normal_gold", output);
			Assert.Contains("FocusedTown3(Clone)/level_2 [234,298 96x96] sprite normal_unlocked", output);
		}

		// A wrong pick ends the round at once where the game says so: the makeup item that does not
		// fit the outline (the level's data fails on error) and the shutter pressed on another pose.
		[Fact]
		public void WrongPickLosesAtOnce()
		{
			GameRun makeup = StartLevel(16);
			makeup.More(TO_B);
			string lost = makeup.More("click 788 476\nwait 2\nscreen\n");
			Assert.Contains("MakeupGame/timer/omz", lost);
			makeup.More("wait 2.5\n");
			Assert.Equal(10, (int)GameRun.Get(Zombie(makeup, 1), "_totalBill"));

			GameRun photo = StartLevel(15);
			photo.More(TO_B);
			string shot = photo.More("wait 2.5\nclick 765 131\nwait 0.3\nscreen\n");
			Assert.Contains("PhotoGame/booth/zombie_poseset_1", shot);
			Assert.Contains("PhotoGame/timer/omz", shot);
			photo.More("wait 2.5\n");
			Assert.Equal(10, (int)GameRun.Get(Zombie(photo, 1), "_totalBill"));
		}
	}
}
