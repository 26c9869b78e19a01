/*
 * Drives the game through scripted input from a fresh or saved start to the main menu and beyond,
 * then checks the screen listings, log lines, save files and game objects that result. Each test
 * builds a GameRun and feeds Play a newline-separated script of clicks, drags, keys, typing, waits
 * and screen commands. Screens then cuts the echoed output into one listing per screen command.
 * Save files are read and written as flat XML entry lists through Entry and WriteSave: before Play
 * to set up profiles, after it to check what the game stored. Tests that change game statics use
 * Loaded or MultiProfileRun, which must do so before Play, and a second GameRun over the same
 * SaveFolder stands for the next start of the app.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		// From a fresh start to the main menu (splash, then the intro).
		const string MENU = GameRun.TO_MENU;
		/// <summary>
		/// Each constant is script text for GameRun.Play, one command per line, usually a click at
		/// an x,y point followed by a wait.
		/// </summary>
		const string OPTIONS = "click 243 288\nwait 2\n";
		const string PLAY = "click 512 415\nwait 2\n";
		// A drag of the music knob (it sits at 0.7 of its bar) to 500.
		const string DRAG_MUSIC = "down 622 468\nmove 500 468\nup 500 468\n";
		const string OPTIONS_OK = "click 378 223\nwait 2\n";
		/// <summary>
		/// Yes and No differ only in x, so the quit test can find each one in the echoed output by
		/// its full click text.
		/// </summary>
		const string CONFIRM_YES = "click 378 250\nwait 1\n";
		const string CONFIRM_NO = "click 646 250\nwait 1\n";
		const string PROFILE_BUTTON = "click 128 710\nwait 2\n";
		/// <summary>
		/// PROFILE_PANEL_1 carries no wait, so PROFILE_DELETE_2 runs straight after it on the same
		/// window; PROFILE_PANEL_2 taps the same point as PLAY, only on the profile list.
		/// </summary>
		const string PROFILE_PANEL_1 = "click 512 499\n";
		const string PROFILE_PANEL_2 = "click 512 415\nwait 2\n";
		const string PROFILE_DELETE_2 = "click 762 415\nwait 2\n";
		/// <summary>
		/// Same point as OPTIONS_OK; it only means select when the profile window is up.
		/// </summary>
		const string PROFILE_SELECT = "click 378 223\nwait 2\n";

		static string Entry(string save, string file, string key)
		{
			string xml = File.ReadAllText(Path.Combine(save, file));
			// The mark ends with the quote that opens the value, so asking for bgm cannot match
			// key="usebgm".
			string mark = "key=\"" + key + "\" value=\"";
			int at = xml.IndexOf(mark);
			// Returns the text from after the mark up to the next quote, so <entry key="sfx"
			// value="0.7"/> gives "0.7". An absent key gives null, as the cancel test expects for
			// bgm, and a missing file makes ReadAllText throw.
			return at < 0 ? null : xml.Substring(at + mark.Length, xml.IndexOf('"', at + mark.Length) - at - mark.Length);
		}

		/// <summary>
		/// Writes a save in the entry form Entry reads, from alternating keys and values, replacing
		/// any file there: WriteSave(f, "Bob.xml", "Money", "10") yields &lt;data&gt;&lt;entry
		/// key="Money" value="10"/&gt;&lt;/data&gt;.
		/// </summary>
		static void WriteSave(string folder, string file, params string[] keyValues)
		{
			string xml = "<data>";
			// The loop needs i + 1 inside the array, so a trailing key with no value is skipped.
			for (int i = 0; i + 1 < keyValues.Length; i += 2) xml += "<entry key=\"" + keyValues[i] + "\" value=\"" + keyValues[i + 1] + "\"/>";
			File.WriteAllText(Path.Combine(folder, file), xml + "</data>");
		}

		// The output of each `screen` command, in order.
		static string[] Screens(string output)
		{
			// Part 0 is everything before the first screen command and is dropped. Each later part
			// is cut at "\n> ", where the next echoed command begins, so "a\n> screen\nX\n> wait
			// 1" gives { "X" }. Output with no screen command gives an empty array.
			string[] parts = output.Split("> screen\n");
			string[] screens = new string[parts.Length - 1];
			for (int i = 1; i < parts.Length; i++) screens[i - 1] = parts[i].Split("\n> ")[0];
			return screens;
		}


		static object App(GameRun run)
		{
			// The options tests read BGMVolume, SFXVolume, UseBGM and UseSFX off this object once
			// Play has returned.
			return run.Call("AppManager", "GetInstance");
		}

		// A start whose game assemblies are loaded before it plays, so that a test can set their statics.
		static GameRun Loaded(string save = null)
		{
			GameRun run = new GameRun(save);
			// The referenced assemblies go into the load context that already holds
			// Player.Program's assembly. This puts types such as GlobalVariables and FB there
			// before Play, so SetStatic and GetStatic act on the copies the run will use.
			System.Reflection.Assembly player = run.Type("Player.Program").Assembly;
			foreach (System.Reflection.AssemblyName name in player.GetReferencedAssemblies())
				System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(player).LoadFromAssemblyName(name);
			return run;
		}

		static GameRun MultiProfileRun(string save = null)
		{
			GameRun run = Loaded(save);
			// Set before Play, so the run starts with several profiles allowed; the create, select
			// and delete tests run under this setting.
			run.SetStatic("GlobalVariables", "SINGLE_PROFILE", false);
			return run;
		}

		/// <summary>
		/// Opens Options and drags the music down. It then clicks at x 762 on the music row (y 468)
		/// and the sound row (y 392), which the asserts expect to turn usebgm and usesfx to 0, and
		/// presses OK. screens[0] is the open window and screens[1] the menu after OK.
		/// </summary>
		[Fact]
		public void OptionsOkSavesAndNextStartReadsThemBack()
		{
			GameRun run = new GameRun();
			string output = run.Play(MENU + OPTIONS + "screen\n" + DRAG_MUSIC + "click 762 468\nclick 762 392\nwait 0.5\n" + OPTIONS_OK + "screen");
			string[] screens = Screens(output);
			Assert.Contains("OptionsWindow/text_title [456,541 112x32] text \"Options\"", screens[0]);
			Assert.Contains("OptionsWindow/text_version", screens[0]);
			// Only the text after the first text_version path is searched, so the version string
			// must sit on that entry or below it, not on the title.
			Assert.Contains("text \"" + run.Call("LORVOZAFunctions", "GetVersionNumber") + "\"", screens[0].Split("OptionsWindow/text_version")[1]);
			Assert.DoesNotContain("OptionsWindow/", screens[1]);
			// Parsed with InvariantCulture because the file holds a dot decimal; the drag moved
			// music from 0.7 to 0.234 (to 3 places), while the undragged sfx stays "0.7".
			Assert.Equal(0.234f, float.Parse(Entry(run.SaveFolder, "GM2AppData.xml", "bgm"), CultureInfo.InvariantCulture), 3);
			Assert.Equal("0.7", Entry(run.SaveFolder, "GM2AppData.xml", "sfx"));
			Assert.Equal("0", Entry(run.SaveFolder, "GM2AppData.xml", "usebgm"));
			Assert.Equal("0", Entry(run.SaveFolder, "GM2AppData.xml", "usesfx"));

			// A new GameRun over the same folder is the next start, so the ear positions and
			// AppManager values here can only come from GM2AppData.xml.
			GameRun next = new GameRun(run.SaveFolder);
			string again = next.Play(MENU + OPTIONS + "screen");
			// 480 is the default 602 less the 122 pixels dragged; the sound ear was never dragged
			// and stays at 602.
			Assert.Contains("OptionsWindow/sprite_bgm_ear [480,448 40x40]", again);
			Assert.Contains("OptionsWindow/sprite_sfx_ear [602,372 40x40]", again);
			Assert.Equal(0.234f, (float)GameRun.Get(App(next), "BGMVolume"), 3);
			Assert.False((bool)GameRun.Get(App(next), "UseBGM"));
			Assert.False((bool)GameRun.Get(App(next), "UseSFX"));
		}

		/// <summary>
		/// Options is opened three times: once for a music drag dropped by Escape, once for a sound
		/// drag from 602 to 700 dropped by the click at 646 223, and once to press support at 378
		/// 307.
		/// </summary>
		[Fact]
		public void OptionsCancelAndEscapeDropTheChangeAndSupportOpensItsPage()
		{
			GameRun run = new GameRun();
			string output = run.Play(MENU + OPTIONS + DRAG_MUSIC + "key Escape\nwait 2\n" + OPTIONS + "down 602 392\nmove 700 392\nup 700 392\nclick 646 223\nwait 2\n"
				+ OPTIONS + "screen\nclick 378 307\n");
			Assert.Contains("OptionsWindow/sprite_bgm_ear [602,448 40x40]", output);
			Assert.Contains("OptionsWindow/sprite_sfx_ear [602,372 40x40]", output);
			// Both volumes are still 0.7 and Entry finds no bgm key, so neither dropped change
			// reached memory or the file.
			Assert.Equal(0.7f, (float)GameRun.Get(App(run), "BGMVolume"), 3);
			Assert.Equal(0.7f, (float)GameRun.Get(App(run), "SFXVolume"), 3);
			Assert.Null(Entry(run.SaveFolder, "GM2AppData.xml", "bgm"));
			Assert.Contains("OpenURL: https://support.example/android", output);

			// Options closed and opened again while the black fade is still on its way, and the fade
			// hidden while it comes in: each turn carries on from the alpha it had reached.
			object ui = run.Call("UIManager", "GetInstance");
			object fader = GameRun.Get(ui, "_fader");
			Func<float> alpha = () => (float)GameRun.Call(GameRun.Get(fader, "_sprite"), "GetAlpha");
			// Escape starts the fade out; the Options button is pressed and released in separate
			// More calls so that the alpha can be read in between.
			run.More("key Escape\ndown 243 288");
			float fadingOut = alpha();
			run.More("up 243 288");
			// InRange is inclusive, so an unchanged alpha passes; the new fade may only rise by up
			// to 0.1 from where the old one had reached.
			Assert.InRange(alpha(), fadingOut, fadingOut + 0.1f);
			float fadingIn = alpha();
			GameRun.Call(ui, "HideBlackFade");
			run.More("frames 1");
			// After HideBlackFade the alpha may only fall, by at most 0.1 in the one frame, from
			// where the fade in had got to.
			Assert.InRange(alpha(), fadingIn - 0.1f, fadingIn);
		}

		[Fact]
		public void CreditsFromOptionsPlayAndReturnToTheMenu()
		{
			GameRun run = new GameRun();
			// The click at 646 307 starts the credits from Options. screens[0] is taken at once,
			// screens[1] 2.5 seconds later, and screens[2] after OK at 896 48.
			string[] screens = Screens(run.Play(MENU + OPTIONS + "click 646 307\nwait 2\nscreen\nwait 2.5\nscreen\nclick 896 48\nwait 2\nscreen"));
			Assert.Contains("scene CutScene", screens[0]);
			Assert.Contains("Cutscene(Clone)/text [", screens[0]);
			Assert.Contains("Cutscene(Clone)/ok/text [880,32 32x32] text \"OK\"", screens[0]);
			Assert.DoesNotContain("Cutscene(Clone)/skip", screens[0]);
			Assert.DoesNotContain("Cutscene(Clone)/next", screens[0]);
			Assert.Contains("scene CutScene", screens[1]);
			// Splitting on the path and then on quotes leaves element 1 as the first quoted string
			// after text, so the credit text must have changed within those 2.5 seconds.
			Assert.NotEqual(screens[0].Split("Cutscene(Clone)/text")[1].Split('"')[1], screens[1].Split("Cutscene(Clone)/text")[1].Split('"')[1]);
			Assert.Contains("scene MainMenuScene", screens[2]);
			Assert.Contains("button_play", screens[2]);
		}

		[Fact]
		public void HelpPagesThroughEveryEntryAndBackReturns()
		{
			GameRun run = new GameRun();
			// The screens in order: the help list, panel 1 page 1, page 2 via the right arrow at
			// 896 384, and page 1 again via the left arrow at 128 384. Then back at 128 58 and
			// panel 2 at 512 442 for the one-page graveyard help, back to the list, and back to
			// the main menu.
			string[] screens = Screens(run.Play(MENU + "click 512 288\nwait 1\nscreen\n"
				+ "click 512 538\nwait 0.5\nscreen\nclick 896 384\nwait 0.5\nscreen\nclick 128 384\nwait 0.5\nscreen\n"
				+ "click 128 58\nwait 0.5\nclick 512 442\nwait 0.5\nscreen\nclick 128 58\nwait 0.5\nscreen\nclick 128 58\nwait 1\nscreen"));
			Assert.Contains("scene HelpScene", screens[0]);
			Assert.Contains("text \"How to Play\"", screens[0]);
			Assert.Contains("button_panel_1/text [416,522 192x32] text \"Funeral Home\"", screens[0]);
			Assert.Contains("button_panel_2/text [440,426 144x32] text \"Graveyard\"", screens[0]);
			Assert.Contains("sprite help_home_1", screens[1]);
			Assert.Contains("text \"1 / 2\"", screens[1]);
			Assert.Contains("button_right", screens[1]);
			Assert.DoesNotContain("button_left", screens[1]);
			Assert.DoesNotContain("button_panel_1", screens[1]);
			Assert.Contains("sprite help_home_2", screens[2]);
			Assert.Contains("Tap a station", screens[2]);
			Assert.Contains("text \"2 / 2\"", screens[2]);
			Assert.DoesNotContain("button_right", screens[2]);
			Assert.Contains("text \"1 / 2\"", screens[3]);
			Assert.Contains("sprite help_graveyard_1", screens[4]);
			Assert.Contains("text \"1 / 1\"", screens[4]);
			Assert.DoesNotContain("button_right", screens[4]);
			Assert.Contains("button_panel_1", screens[5]);
			Assert.DoesNotContain("positioning/image", screens[5]);
			Assert.Contains("scene MainMenuScene", screens[6]);

			// Back from the second page on a device whose locale writes decimals with a comma: the
			// list shows without the page arrows, a tap where the left one stood opens nothing, and
			// the pressed entry has grown by a tenth, as the button data says.
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Swaps the thread's culture for this run only; the finally block restores it even if
			// Play throws, so no other test on the thread runs under de-DE.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				screens = Screens(new GameRun().Play(MENU + "click 512 288\nwait 1\nclick 512 538\nwait 0.5\nclick 896 384\nwait 0.5\n"
					+ "click 128 58\nwait 0.5\nscreen\nclick 128 384\nwait 0.5\nscreen\n"));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
			// screens[0] is the list after leaving page 2 with back; screens[1] follows the tap at
			// 128 384, where the left arrow had been.
			Assert.Contains("button_panel_1 [380,502 264x70] sprite button_click", screens[0]);
			Assert.DoesNotContain("button_left", screens[0]);
			Assert.DoesNotContain("positioning/image", screens[1]);
		}

		[Fact]
		public void EscapeAsksBeforeQuittingNoStaysYesMinimises()
		{
			GameRun run = new GameRun();
			// Escape opens the quit question, No closes it with the menu still there, and a second
			// Escape followed by Yes must log the minimise call.
			string output = run.Play(MENU + "key Escape\nwait 1\nscreen\n" + CONFIRM_NO + "screen\nkey Escape\nwait 1\n" + CONFIRM_YES);
			string[] screens = Screens(output);
			Assert.Contains("ConfirmationWindow/text_title [480,522 64x32] text \"Quit\"", screens[0]);
			Assert.Contains("ConfirmationWindow/text_body", screens[0]);
			Assert.Contains("Do you really want to quit", screens[0]);
			Assert.DoesNotContain("ConfirmationWindow", screens[1]);
			Assert.Contains("scene MainMenuScene", screens[1]);
			// Keeps only the stretch from the echoed No click up to the Yes click, so a minimise
			// logged anywhere in it fails the check.
			string afterNo = output.Split("> click 646 250")[1].Split("> click 378 250")[0];
			Assert.DoesNotContain("MinimizeApplication", afterNo);
			Assert.Contains("VelrivexOnlyActivity.getInstance().MinimizeApplication()", output.Split("> click 378 250")[1]);
		}

		[Fact]
		public void ProfileCreationRefusesEmptyDefaultAndTakenNames()
		{
			GameRun run = MultiProfileRun();
			// The first screen is the create window shown at start. An empty Return, then Player,
			// then New_Player must leave the window open for screens[1], and Bob closes it. The
			// second pass through the profile button and panel 2 types bob, which the asserts show
			// is not added beside Bob, and then Ann.
			string output = run.Play(MENU + "screen\nkey Return\nwait 0.5\ntype Player\nkey Return\nwait 0.5\ntype New_Player\nkey Return\nwait 0.5\nscreen\n"
				+ "type Bob\nkey Return\nwait 2\nscreen\n" + PROFILE_BUTTON + PROFILE_PANEL_2 + "type bob\nkey Return\nwait 0.5\ntype Ann\nkey Return\nwait 2\nscreen");
			string[] screens = Screens(output);
			Assert.Contains("CreateProfileWindow/text_title", screens[0]);
			Assert.Contains("text \"Enter Your Name\"", screens[0]);
			Assert.Contains("CreateProfileWindow/text_name [512,", screens[1]);
			Assert.Contains("button_profile/text", screens[2]);
			Assert.Contains("text \"Bob\"", screens[2]);
			Assert.DoesNotContain("CreateProfileWindow/", screens[2]);
			Assert.Contains("text \"Ann\"", screens[3]);
			// Names are kept colon-joined in All_Players, here Bob before Ann, and each accepted
			// name gets its own <name>.xml, while the refused ones get none.
			Assert.Equal("Bob:Ann", Entry(run.SaveFolder, "GM2AppData.xml", "All_Players"));
			Assert.Equal("Ann", Entry(run.SaveFolder, "GM2AppData.xml", "Active_User"));
			Assert.True(File.Exists(Path.Combine(run.SaveFolder, "Bob.xml")));
			Assert.False(File.Exists(Path.Combine(run.SaveFolder, "Player.xml")));
			Assert.False(File.Exists(Path.Combine(run.SaveFolder, "New_Player.xml")));
		}

		[Fact]
		public void ProfileSelectSwitchesAndDeleteAsksThenRemovesTheFile()
		{
			GameRun run = MultiProfileRun();
			// Written before Play, so the game starts with two profiles and Bob active; the Money
			// values 10 and 20 show which profile file got loaded.
			WriteSave(run.SaveFolder, "GM2AppData.xml", "All_Players", "Bob:Ann", "Active_User", "Bob");
			WriteSave(run.SaveFolder, "Bob.xml", "Money", "10");
			WriteSave(run.SaveFolder, "Ann.xml", "Money", "20");
			string output = run.Play(MENU + "screen\n" + PROFILE_BUTTON + "screen\n" + PROFILE_PANEL_2 + PROFILE_SELECT + "screen\n"
				+ PROFILE_BUTTON + PROFILE_PANEL_1 + PROFILE_DELETE_2 + "screen\n" + CONFIRM_YES + "wait 1\nscreen");
			string[] screens = Screens(output);
			Assert.Contains("button_profile/text", screens[0]);
			Assert.Contains("text \"Bob\"", screens[0]);
			// The select list shows both saved names plus a third slot labelled Player.
			Assert.Contains("NamePanel_1/text_name1", screens[1]);
			Assert.Contains("text_name2 [", screens[1]);
			Assert.Contains("text \"Ann\"", screens[1]);
			Assert.Contains("text_name3 [", screens[1]);
			Assert.Contains("text \"Player\"", screens[1]);
			Assert.Contains("button_profile/text", screens[2]);
			Assert.Contains("text \"Ann\"", screens[2]);
			Assert.DoesNotContain("SelectProfileWindow/", screens[2]);
			// Deleting slot 2 (Ann, active since the select) first asks; after Yes the list is
			// rebuilt with Player moved up into slot 2.
			Assert.Contains("text \"Delete Player\"", screens[3]);
			Assert.Contains("SelectProfileWindow/", screens[4]);
			// Both rows start half their width left of 512: Bob is 48 wide from 488 and Player is
			// 96 wide from 464.
			Assert.Contains("text_name1 [488,483 48x32] text \"Bob\"", screens[4]);
			Assert.Contains("text_name2 [464,399 96x32] text \"Player\"", screens[4]);
			Assert.False(File.Exists(Path.Combine(run.SaveFolder, "Ann.xml")));
			Assert.Equal("Bob", Entry(run.SaveFolder, "GM2AppData.xml", "All_Players"));
			// With Ann gone, Active_User returns to Bob, and _money 10 shows that Bob.xml is the
			// profile loaded.
			Assert.Equal("Bob", Entry(run.SaveFolder, "GM2AppData.xml", "Active_User"));
			Assert.Equal(10, GameRun.Get(run.Profile(), "_money"));
		}

		[Fact]
		public void GameModeWindowShowsOnPlayUntilAModeIsChosen()
		{
			GameRun run = new GameRun();
			// The first PLAY shows the window and the click at 646 192 closes it. The second PLAY
			// picks a mode at 742 384 and confirms it at 378 192 before the map tutorial is
			// closed.
			string output = run.Play(MENU + PLAY + "screen\nclick 646 192\nwait 2\nscreen\n" + PLAY + "click 742 384\nwait 0.5\nclick 378 192\nwait 3\n"
				+ GameRun.CLOSE_MAP_TUTORIAL + "screen");
			string[] screens = Screens(output);
			Assert.Contains("GameModeWindow/header_title", screens[0]);
			Assert.Contains("text \"Choose a Game Mode\"", screens[0]);
			Assert.Contains("scene MainMenuScene", screens[1]);
			Assert.DoesNotContain("GameModeWindow/", screens[1]);
			Assert.Contains("scene MapScene", screens[2]);
			// The chosen mode is stored as "3" in the default profile file, AndroidLoca.xml, and
			// reads back on the profile as LOCA.
			Assert.Equal("3", Entry(run.SaveFolder, "AndroidLoca.xml", "GameMode"));
			Assert.Equal("LOCA", GameRun.Get(run.Profile(), "_gameMode").ToString());
		}

		[Fact]
		public void PlayGoesToTheMap()
		{
			GameRun run = new GameRun();
			WriteSave(run.SaveFolder, "GM2AppData.xml", "All_Players", "AndroidLoca", "Active_User", "AndroidLoca");
			// The profile already has GameMode 2 and tutorials 30, 20 and 38 marked, the three the
			// map tests check, and with these Play lands on MapScene with no mode window.
			WriteSave(run.SaveFolder, "AndroidLoca.xml", "GameMode", "2", "Tutorial_30", "1", "Tutorial_20", "1", "Tutorial_38", "1");
			string output = run.Play(MENU + PLAY + "screen");
			Assert.DoesNotContain("GameModeWindow/", output);
			Assert.Contains("scene MapScene", Screens(output)[0]);
		}

		[Fact]
		public void FacebookLikeOpensThePageOrGrantsTheDiscountOnceLiked()
		{
			GameRun run = new GameRun();
			// With FB.LocalUser untouched, the tap at 70 58 signs in and opens the page, and
			// HasUpgradeDiscounts stays false.
			string output = run.Play(MENU + "click 70 58\nwait 1\nscreen");
			Assert.Contains("FB.Login: local-user signed in", output);
			Assert.Contains("OpenURL: https://www.facebook.com/", output);
			Assert.False((bool)GameRun.Get(run.Profile(), "HasUpgradeDiscounts"));

			GameRun liked = Loaded();
			Dictionary<string, object> user = (Dictionary<string, object>)liked.GetStatic("FB", "LocalUser");
			// The dictionary from GetStatic is the static's own object, so replacing its likes
			// entry here changes what the run sees. The single page id is the one this test
			// expects to earn the bonus.
			user["likes"] = new Dictionary<string, object> { { "data", new List<object> { new Dictionary<string, object> { { "id", "211191410181" }, { "name", "Page" } } } } };
			string[] screens = Screens(liked.Play(MENU + "click 70 58\nwait 1\nscreen"));
			Assert.Contains("text \"Bonus Received!\"", screens[0]);
			Assert.Contains("Thanks for liking us!", screens[0]);
			Assert.True((bool)GameRun.Get(liked.Profile(), "HasUpgradeDiscounts"));
		}

		[Fact]
		public void FacebookShareSignsInPostsAndGrantsTheBoost()
		{
			GameRun run = new GameRun();
			// One tap at 178 58 signs in, posts to the feed, thanks the player and sets
			// HasPowerUpBoost.
			string output = run.Play(MENU + "click 178 58\nwait 1\nscreen");
			Assert.Contains("FB.Login: local-user signed in", output);
			Assert.Contains("FB.Feed would post to local-user", output);
			Assert.Contains("Thanks for sharing!", Screens(output)[0]);
			Assert.True((bool)GameRun.Get(run.Profile(), "HasPowerUpBoost"));
		}

		[Fact]
		public void TellAFriendOpensAnEmailDraftThroughTheAndroidHook()
		{
			GameRun run = new GameRun();
			string output = run.Play(MENU + "click 954 58\nwait 1");
			Assert.Contains("VelrivexOnlyActivity.getInstance().ReportEvent(tell_a_friend)", output);
			// The first ShowEmail argument is empty, hence the "ShowEmail(, " prefix; the message
			// text closes the call.
			Assert.Contains("VelrivexOnlyActivity.getInstance().ShowEmail(, ", output);
			Assert.Contains(", I am running a funeral home for zombies. Come and try it!)", output);
		}

		[Fact]
		public void HouseAdFallsBackToItsOwnDataOfflineAndOpensItsLink()
		{
			GameRun run = new GameRun();
			// The download error in the log leaves UsingDefaultAds true. The click at 512 161
			// lands inside the ad frame, which spans x 302 to 722 and y 81 to 241, opens the store
			// link, and closes the ad.
			string output = run.Play(MENU + "screen\nclick 512 161\nwait 1\nscreen");
			Assert.Contains("WWW download had an error", output);
			Assert.Contains("velrivexAdVersionChecker.unity3d is still NULL!!", output);
			Assert.True((bool)GameRun.Get(run.Call("SelviTo.InternalAdDataManager", "GetInstance"), "UsingDefaultAds"));
			string[] screens = Screens(output);
			Assert.Contains("InternalAdvertisement/frame [302,81 420x160] sprite ad_frame", screens[0]);
			Assert.Contains("ReportEvent(clicked_internal_ads)", output);
			Assert.Contains("OpenURL: market://details?id=game&hl=en", output);
			Assert.DoesNotContain("InternalAdvertisement/", screens[1]);
			Assert.Contains("scene MainMenuScene", screens[1]);
		}

		[Fact]
		public void UnreadableSavesAreDeletedAndTheMenuSaysSo()
		{
			GameRun run = new GameRun();
			WriteSave(run.SaveFolder, "GM2AppData.xml", "All_Players", "AndroidLoca", "Active_User", "AndroidLoca");
			// The settings file is whole, but the profile file stops mid-entry with no </data>.
			// screens[0] shows the prompt at once, the click at 512 250 dismisses it, and the
			// profile starts over with 0 money and no file.
			File.WriteAllText(Path.Combine(run.SaveFolder, "AndroidLoca.xml"), "<data><entry key=\"Money\" value=\"5\"");
			string[] screens = Screens(run.Play(MENU + "screen\nclick 512 250\nwait 1\nscreen"));
			Assert.Contains("PromptWindow/text_title [416,522 192x32] text \"Damaged Data\"", screens[0]);
			Assert.Contains("A player's saved progress was", screens[0]);
			Assert.DoesNotContain("PromptWindow/", screens[1]);
			Assert.Equal(0, GameRun.Get(run.Profile(), "_money"));
			Assert.False(File.Exists(Path.Combine(run.SaveFolder, "AndroidLoca.xml")));

			GameRun main = new GameRun();
			// Here the settings file itself is cut short; the log names GM2AppData and the prompt
			// body turns to the settings message.
			File.WriteAllText(Path.Combine(main.SaveFolder, "GM2AppData.xml"), "<data><entry key=\"bgm\"");
			string output = main.Play(MENU + "screen");
			Assert.Contains("File GM2AppData corrupted. Deleting file.", output);
			Assert.Contains("The game's saved settings", Screens(output)[0]);
		}

		[Fact]
		public void ProfileDataSavedInOneStartIsBackInTheNext()
		{
			GameRun run = new GameRun();
			// Playing to the menu first creates the profile. The calls below change it in memory,
			// Save(true) writes it, and a second run over the same folder reads it back.
			run.Play(MENU);
			object profile = run.Profile();
			// _gameMode takes the game's own enum value, so it is parsed from the GameMode type of
			// this run.
			GameRun.Set(profile, "_gameMode", Enum.Parse(run.Type("GameMode"), "NORMAL"));
			GameRun.Call(profile, "SaveScore", 1, 2, 500);
			GameRun.Call(profile, "SaveMatch3Score", 2, 300);
			GameRun.Call(profile, "UpdateHighestTown", 2, 3);
			GameRun.Call(profile, "SaveTutorial", 5, 1);
			GameRun.Call(profile, "SetNewZombieAsSeen", 7);
			GameRun.Call(profile, "SetZombieSpriters", new List<string> { "zombie1", "zombie4" });
			// _dataID and _stationNumber pick the station, and _upgradeLevel is the value stored
			// for it.
			object station = Activator.CreateInstance(run.Type("StationSavedData"));
			GameRun.Set(station, "_dataID", 3);
			GameRun.Set(station, "_stationNumber", 2);
			GameRun.Set(station, "_upgradeLevel", 4);
			GameRun.Call(profile, "SetStationUpgrades", station);
			GameRun.Call(profile, "SetBonnieLevel", 2);
			GameRun.Call(profile, "ActivateUpgradeDiscounts");
			GameRun.Call(profile, "ActivatePowerupBoost");
			GameRun.Call(profile, "SaveAssistant", 1, 2);
			GameRun.Call(profile, "SaveAssistantAssignment", 1, 3);
			GameRun.Call(profile, "SaveAssistantAssignmentStNumber", 1, 2);
			GameRun.Call(profile, "SaveAssistantBodyPart", 1, 4, 1);
			GameRun.Set(profile, "_lastAssistantID", 1);
			GameRun.Set(profile, "_lastAssistantPart", 4);
			GameRun.Call(profile, "Save", true);

			GameRun next = new GameRun(run.SaveFolder);
			next.Play(MENU);
			object back = next.Profile();
			Assert.Equal("AndroidLoca", GameRun.Get(back, "_name"));
			Assert.Equal("NORMAL", GameRun.Get(back, "_gameMode").ToString());
			Assert.Equal(800, GameRun.Get(back, "_money"));
			Assert.Equal(500, GameRun.Call(back, "GetScore", 1, 2));
			Assert.Equal(300, GameRun.Call(back, "GetMatchThreeScore", 2));
			// UpdateHighestTown(2, 3) comes back both as the highest and as the current town and
			// level index.
			Assert.Equal(2, GameRun.Get(back, "_currentTownID"));
			Assert.Equal(3, GameRun.Get(back, "_currentLevelIndex"));
			Assert.Equal(2, GameRun.Get(back, "_highestTown"));
			Assert.Equal(3, GameRun.Get(back, "_highestLevelIndex"));
			Assert.Equal(1, GameRun.Call(back, "GetTutorial", 5));
			Assert.True((bool)GameRun.Call(back, "IsZombieSeen", 7));
			// The spriters set before saving are read back at town 2, level 3, the place
			// UpdateHighestTown recorded.
			Assert.Equal(new List<string> { "zombie1", "zombie4" }, GameRun.Call(back, "GetSpritersAt", 2, 3));
			// A fresh StationSavedData with only _dataID and _stationNumber set finds the level 4
			// stored under those two values.
			object asked = Activator.CreateInstance(next.Type("StationSavedData"));
			GameRun.Set(asked, "_dataID", 3);
			GameRun.Set(asked, "_stationNumber", 2);
			Assert.Equal(4, GameRun.Call(back, "GetStationUpgrade", asked));
			Assert.Equal(2, GameRun.Call(back, "GetBonnieLevel"));
			Assert.True((bool)GameRun.Get(back, "HasUpgradeDiscounts"));
			Assert.True((bool)GameRun.Get(back, "HasPowerUpBoost"));
			Assert.Equal(2, GameRun.Call(back, "GetAssistant", 1));
			Assert.Equal(3, GameRun.Call(back, "GetAssistantAssignment", 1));
			Assert.Equal(2, GameRun.Call(back, "GetAssistantAssignmentStNumber", 1));
			Assert.Equal(1, GameRun.Call(back, "GetAssistantBodyPart", 1, 4));
			Assert.Equal(1, GameRun.Get(back, "_lastAssistantID"));
			Assert.Equal(4, GameRun.Get(back, "_lastAssistantPart"));
		}
	}
}
