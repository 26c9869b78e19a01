using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class ToolSceneTests
	{
		const string DATA = "Assets/Game/Resources/Data/";

		// A project folder of its own: the editor's Save() methods write under
		// Assets/Game/Resources/ of the working directory, and the game reads its resources there.
		sealed class Project : IDisposable
		{
			public readonly string Folder = Directory.CreateTempSubdirectory("tools-project").FullName;
			readonly string _old = Environment.CurrentDirectory;

			public Project(params string[] files)
			{
				for (int i = 0; i + 1 < files.Length; i += 2) Write(files[i], files[i + 1]);
				Environment.CurrentDirectory = Folder;
			}

			public string Resources { get { return Path.Combine(Folder, "Assets", "Game", "Resources"); } }

			public void Write(string file, string text)
			{
				string path = Path.Combine(Folder, file);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, text);
			}

			public string Read(string file) { return File.ReadAllText(Path.Combine(Folder, file)); }

			// A fresh start of the game's code that reads its resources from this project.
			public GameRun Run()
			{
				GameRun run = new GameRun();
				System.Reflection.Assembly player = run.Type("Player.Program").Assembly;
				foreach (System.Reflection.AssemblyName name in player.GetReferencedAssemblies())
					System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(player).LoadFromAssemblyName(name);
				run.SetStatic("UnityEngine.Host", "ResourcesRoot", Resources);
				return run;
			}

			public void Dispose()
			{
				Environment.CurrentDirectory = _old;
				Directory.Delete(Folder, true);
			}
		}

		const string START_DOWNLOAD = "gui [312,207 400x100] button \"START DOWNLOAD\"";

		// No expansion file: the download screen, whose start button fetches and waits; with the
		// main file in place the next start goes on to the splash.
		[Fact]
		public void ObbDownloaderWaitsForTheExpansionFileThenGoesToSplash()
		{
			GameRun run = new GameRun();
			string output = run.Play("wait 1\nscreen\nclick 512 257\nwait 2\nscreen", "--scene", "OBBDownloader");
			Assert.Contains("label \"Waiting for download: ", output);
			Assert.Contains(START_DOWNLOAD, output);
			Assert.Contains("GooglePlayDownloader: FetchOBB", output);
			Assert.DoesNotContain("scene SplashScene", output);

			Directory.CreateDirectory(Path.Combine(run.SaveFolder, "obb"));
			File.WriteAllText(Path.Combine(run.SaveFolder, "obb", "main.1.game.obb"), "obb");
			output = new GameRun(run.SaveFolder).Play("wait 2\nscreen", "--scene", "OBBDownloader");
			Assert.Contains("scene SplashScene", output);
			Assert.DoesNotContain("START DOWNLOAD", output);
		}

		// Escape asks before leaving; Continue goes back to the download screen, Exit quits.
		[Fact]
		public void ObbDownloaderQuitPrompt()
		{
			string output = new GameRun().Play("wait 1\nkey Escape\nframes 1\nscreen\nclick 311 190\nframes 1\nscreen\n" +
				"key Escape\nframes 1\nclick 713 190\nscreen", "--scene", "OBBDownloader");
			int prompt = output.IndexOf("button \"EXIT APPLICATION\"");
			Assert.True(prompt > 0);
			Assert.Contains(START_DOWNLOAD, output.Substring(prompt));
			Assert.Contains("Killing downloader application.", output);
			Assert.False(output.TrimEnd().EndsWith("> screen"));
		}

		[Fact]
		public void EndSurveyThanksAndQuits()
		{
			string output = new GameRun().Play("wait 1\nscreen\nclick 512 192\nscreen", "--scene", "EndSurveyScene");
			Assert.Contains("text \"Thank you!\"", output);
			Assert.Contains("text \"Thanks for playing the demo.", output);
			Assert.Contains("button_survey(Clone)/text [480,176 64x32] text \"Quit\"", output);
			Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(output, "> screen").Count);
		}

		// Flush frees memory and loads the scene LevelManager names; with none named it stays.
		[Fact]
		public void FlushLoadsTheSceneToLoad()
		{
			GameRun run = new GameRun();
			string output = run.Play("wait 1\nscreen", "--scene", "Flush");
			Assert.Contains("FLUSH! - UNLOADED AND GC COLECTED", output);
			Assert.Contains("scene Flush", output);
			GameRun.Set(run.Call("LevelManager", "GetInstance"), "_applicationToLoad", "EndSurveyScene");
			output = run.Play("wait 1\nscreen", "--scene", "Flush");
			Assert.Contains("scene EndSurveyScene", output);
		}

		// Two waypoints placed with A and dragged off the spot where A puts them, then linked with a
		// right-button drag from one to the other.
		const string TWO_WAYPOINTS = "wait 1\nkey A\nframes 1\ndown 320 740\nmove 400 400\nup 400 400\n" +
			"key A\nframes 1\ndown 320 740\nmove 600 300\nup 600 300\ndown 400 400 1\nmove 600 300\nup 600 300 1\nscreen\n";

		// The level editor: waypoints are added, dragged, linked, hidden with W and deleted; the
		// tool's Save writes the level's waypoint file and the level list with its entry.
		[Fact]
		public void MapEditorPlacesLinksAndSavesWaypoints()
		{
			using (Project project = new Project())
			{
				Directory.CreateDirectory(Path.Combine(project.Folder, DATA, "LevelWaypointData"));
				GameRun run = new GameRun();
				string output = run.Play(TWO_WAYPOINTS + "key W\nframes 1\nscreen", "--scene", "MapEditorScene");
				string[] screens = output.Split("scene MapEditorScene");
				Assert.Contains("waypointManager/wp_0 [392,392 16x16] sprite waypoint", screens[1]);
				Assert.Contains("waypointManager/wp_1 [588,288 24x24] sprite waypoint", screens[1]);
				Assert.DoesNotContain("waypointManager/", screens[2]);

				object tool = run.Call("WaypointToolManager", "GetInstance");
				GameRun.Call(tool, "SetWaypointFileID", 5);
				GameRun.Call(tool, "SetDescription", "editor test");
				GameRun.Call(tool, "Save", false);
				string level = project.Read(DATA + "LevelWaypointData/level_5.xml");
				Assert.Contains("<Waypoint id=\"0\" x=\"400\" y=\"400\" walk=\"True\">", level);
				Assert.Contains("<Adjacent id=\"0\" />", level);
				Assert.Contains("<FileDetails id=\"5\" description=\"editor test\" />", project.Read(DATA + "LevelData.xml"));

				output = new GameRun().Play(TWO_WAYPOINTS + "key Delete\nframes 1\nscreen", "--scene", "MapEditorScene");
				Assert.DoesNotContain("wp_1", output.Substring(output.LastIndexOf("scene MapEditorScene")));
			}
		}

		// The screen box [x,y wxh] of the last listing of an object; x is its middle, y its bottom.
		static (int x, int y) Box(string output, string path)
		{
			var m = System.Text.RegularExpressions.Regex.Matches(output, System.Text.RegularExpressions.Regex.Escape(path) + @" \[(-?\d+),(-?\d+) (\d+)x");
			var last = m[m.Count - 1].Groups;
			return (int.Parse(last[1].Value) + int.Parse(last[3].Value) / 2, int.Parse(last[2].Value));
		}

		// The character test: a zombie on the town 8 background walks to where the mouse clicks.
		[Fact]
		public void TestCharacterWalksToTheClick()
		{
			string output = new GameRun().Play("wait 1\nscreen\nclick 800 200\nwait 6\nscreen", "--scene", "TestCharacterScene");
			Assert.Contains("background [0,0 1024x768] sprite town8_01", output);
			Assert.Equal((512, 384), Box(output.Substring(0, output.IndexOf("> click")), "zombie1b/zombie1b_0"));
			Assert.Equal((800, 200), Box(output, "zombie1b/zombie1b_0"));
		}

		// The stress test: the buttons add characters (the last one walks to a click) and stations,
		// and the text counts them with the frame rate; the Boss animation plays.
		[Fact]
		public void StressTestAddsCharactersAndCountsThem()
		{
			string output = new GameRun().Play("wait 1.5\nscreen\nclick 120 720\nclick 120 720\nclick 120 650\nclick 600 300\nwait 1\nscreen", "--scene", "StressTestScene");
			Assert.Contains("DebugText [424,714 592x32] text \"characters: 0,  stations: 0,  fps: 30\"", output);
			Assert.Contains("Boss/Boss_0 [384,384 128x192] sprite boss", output);
			Assert.Contains("text \"characters: 2,  stations: 1,  fps: 30\"", output);
			Assert.Contains("Stations/station5/sprite1", output);
			Assert.Contains("bonnie_normal_1/bonnie_normal/bonnie_normal_0", output);
		}

		// The launcher plays the profile's current level straight away.
		[Fact]
		public void TestEvvadexPlaysTheCurrentLevel()
		{
			Assert.Contains("scene InteriorScene", new GameRun().Play("wait 3\nscreen", "--scene", "TestEvvadex"));
		}

		// The base test scene loads a whack helper for town 1 and lists the prefab cache on P.
		[Fact]
		public void BaseScenePrintsThePrefabCache()
		{
			string output = new GameRun().Play("wait 1\nkey P\nframes 1", "--scene", "BaseScene");
			Assert.Contains("1.  GMPrefabs/Microgame/GraveWhackHelper", output);
			Assert.Contains("count is ", output);
			Assert.DoesNotContain("Error", output);
		}

		// The window browser: its buttons open each window in debug mode (a click closes the pause
		// menu), Next steps through the content, Skip closes the cutscene texts, Back leaves.
		[Fact]
		public void TestUIOpensWindowsAndStepsThroughThem()
		{
			string output = new GameRun().Play("wait 1\nclick 90 618\nwait 1\nscreen\nclick 512 384\nwait 1\n" +
				"click 934 253\nwait 1\nclick 934 326\nwait 1\nscreen\nclick 334 250\nwait 1\n" +
				"click 90 180\nwait 1\nscreen\nclick 90 691\nwait 4\nscreen", "--scene", "TestUI");
			string[] screens = output.Split("> screen");
			Assert.Contains("text \"Current UI: PAUSE_MENU\"", screens[1]);
			Assert.Contains("PauseWindow/bg", screens[1]);
			Assert.Contains("currentDetails [280,7 464x32] text \"Intro, node 2 :  INTRO_SCENE1\"", screens[2]);
			Assert.Contains("CutsceneTestWindow/text [96,410 832x64] text \"The dead of the nearby towns", screens[2]);
			Assert.DoesNotContain("PauseWindow/bg", screens[2]);
			Assert.Contains("text \"Current UI: FUNERARIA_SUMMARY\"", screens[3]);
			Assert.DoesNotContain("CutsceneTestWindow/", screens[3]);
			Assert.Contains("scene MainMenuScene", screens[4]);
			Assert.DoesNotContain("Error", output);
		}

		// One microgame on its own: the chemical pipes show on the town 1 background, and the window
		// closes by itself when its time is up, with no customer to report to.
		[Fact]
		public void MicroGamesTestRunsOneMicrogame()
		{
			string output = new GameRun().Play("wait 2\nscreen\nwait 40\nscreen", "--scene", "MicroGamesTest");
			string[] screens = output.Split("> screen");
			Assert.Contains("ChemicalZ/timer/instructions_text", screens[1]);
			Assert.Contains("ChemicalZ/grids/grid_2x2/pipe_top_left", screens[1]);
			Assert.DoesNotContain("ChemicalZ/", screens[2]);
			Assert.DoesNotContain("Error", output);
		}

		static object Find(GameRun run, string type) { return GameRun.Call(run.Call("UnityEngine.GameObject", "Find", type), "GetComponent", run.Type(type)); }

		static object Transform(GameRun run, string path) { return GameRun.Get(run.Call("UnityEngine.GameObject", "Find", path), "transform"); }

		static object Vector(GameRun run, float x, float y, float z) { return Activator.CreateInstance(run.Type("UnityEngine.Vector3"), x, y, z); }

		const string DIRT_LAYOUT = "<CleaningGame><Corpse>" +
			"<Filth type=\"BUG\" x=\"-0.5\" y=\"0.1\" z=\"0\" rx=\"0\" ry=\"0\" rz=\"0\"/>" +
			"<Filth type=\"GOO\" x=\"0.125\" y=\"-0.2\" z=\"0\" rx=\"0\" ry=\"0\" rz=\"90\"/></Corpse></CleaningGame>";

		// The dirt layout editor shows the zombie and its dirt, loads a layout onto them, and saves
		// where the designer has moved them to the file the cleansing game reads.
		[Fact]
		public void CleansingEditorLoadsAndSavesTheDirtLayout()
		{
			using (Project project = new Project(DATA + "MicrogameData/cleaning_dirtpos_cz1.xml", DIRT_LAYOUT))
			{
				GameRun run = new GameRun();
				string output = run.Play("wait 1\nscreen", "--scene", "CleansingItemEditorManager");
				Assert.Contains("CleansingItemEditorManager/zombie [232,254 560x260] sprite cz1", output);
				Assert.Contains("CleansingItemEditorManager/cobweb [477,349 70x70] sprite cobweb", output);

				run.SetStatic("UnityEngine.Host", "ResourcesRoot", project.Resources);
				object editor = Find(run, "CleansingItemEditorManager");
				GameRun.Call(editor, "LoadPositions");
				object bug = Transform(run, "CleansingItemEditorManager/bug");
				Assert.Equal(-0.5f, (float)GameRun.Get(GameRun.Get(bug, "localPosition"), "x"));
				GameRun.Set(bug, "localPosition", Vector(run, 0.3f, 0.25f, 0f));
				GameRun.Call(editor, "SavePositions");

				string saved = project.Read(DATA + "MicrogameData/cleaning_dirtpos_cz1.xml");
				Assert.Contains("<Filth type=\"BUG\" x=\"0.3\" y=\"0.25\" z=\"0\"", saved);
				// The turn is read back from the rotation, so 90 may come back as 89.99999.
				Assert.Matches("<Filth type=\"GOO\" x=\"0.125\" y=\"-0.2\" z=\"0\" rx=\"0\" ry=\"0\" rz=\"(90|89.99)", saved);
				Assert.Equal(8, saved.Split("<Filth ").Length - 1);
			}
		}

		// The flower slot editor: Reload lays out the slots of flower set 1, Add makes a new rose
		// slot, and Save writes the slots where they stand to the set's file.
		[Fact]
		public void FlowerEditorReloadsAddsAndSavesSlots()
		{
			string loaded = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, DATA, "MicrogameData/flower_1_iphone.xml"));
			int slots = loaded.Split("<Positions>")[1].Split("<Flower ").Length - 1;
			using (Project project = new Project())
			{
				Directory.CreateDirectory(Path.Combine(project.Folder, DATA, "MicrogameData"));
				GameRun run = new GameRun();
				run.Play("frames 1", "--scene", "FlowerItemEditorManager");
				object editor = Find(run, "FlowerItemEditorManager");
				GameRun.Call(editor, "Reload");
				GameRun.Call(editor, "Add");
				System.Collections.IList items = (System.Collections.IList)GameRun.Get(editor, "_flowerItems");
				GameRun.Set(GameRun.Get(items[items.Count - 1], "transform"), "localPosition", Vector(run, 0.4f, -0.3f, -0.1f));
				StringWriter screen = new StringWriter();
				run.Type("Player.Program").GetMethod("Screen").Invoke(null, new object[] { screen });
				Assert.Equal(slots + 1, screen.ToString().Split("sprite pieces-").Length - 1);

				GameRun.Call(editor, "SavePositions");
				string saved = project.Read(DATA + "MicrogameData/flower_1.xml");
				Assert.Equal(slots + 1, saved.Split("<Positions>")[1].Split("<Flower ").Length - 1);
				Assert.Contains("<Flower type=\"ROSE\" x=\"0.4\" y=\"-0.3\" z=\"-0.1\" />", saved);
			}
		}

		// The small scripts: the downloader's quit dialog mock only logs its exit button, and the
		// bundle loader falls back when its download fails.
		[Fact]
		public void SmallTestScripts()
		{
			string output = new GameRun().Play("wait 1\nscreen\nclick 713 190\nframes 1", "--scene", "testscript");
			Assert.Contains("gui [160,150 302x80] button \"CONTINUE DOWNLOAD\"", output);
			Assert.Contains("Killing downloader application.", output);
			Assert.Contains("> frames 1", output);
			output = new GameRun().Play("wait 1", "--scene", "BundleLoader");
			Assert.Contains("WWW download had an error:", output);
			Assert.Contains("Bundle is NULL!!", output);
		}

		static object New(GameRun run, string type) { return Activator.CreateInstance(run.Type(type)); }

		// Each data table: its file, a small file of that table for the loader, a mark the saved file
		// must keep, and how the editor loads and saves it.
		static readonly Dictionary<string, (string file, string xml, string mark, Action<GameRun> save)> TABLES =
			new Dictionary<string, (string, string, string, Action<GameRun>)>
		{
			["gmData"] = ("gmData.xml",
				"<GMData><ZombieData><Zombie id=\"7\" nameID=\"ZOMBIE7\" speed=\"90\" patience=\"30\" patiencerate=\"2\" messChance=\"0.5\" mysteryChance=\"0.25\" tip=\"5\" awakeType=\"1\" escapeTime=\"10\" health=\"2\" width=\"100\" height=\"200\" sfx_wakeup=\"w\" sfx_hit=\"h\" sfx_escape=\"e\"/></ZombieData>" +
				"<StationData><Station id=\"1\" nameID=\"STATION1\" time=\"5\" sfx=\"s\"/></StationData><MainCharacterData><Character id=\"1\" nameID=\"BONNIE\" walkspeed=\"200\" attackspeed=\"1\" health=\"3\" maxTasks=\"5\" spriter=\"bonnie_normal\"/></MainCharacterData>" +
				"<GameConstants><constant key=\"k\" value=\"3\"/></GameConstants><GraveyardConstants><constant key=\"g\" value=\"4\"/></GraveyardConstants>" +
				"<AssistantData><Assistant id=\"1\" townId=\"2\" levelIdx=\"3\" speed=\"100\" walktime=\"5\" towns=\"1|2|3|4|6\" levels=\"0|1|2|3|4\"/></AssistantData></GMData>",
				"towns=\"1|2|3|4|6\"", run => GameRun.Call(run.Call("GMDataManager", "GetInstance"), "Save")),
			["LevelData"] = ("LevelData.xml",
				"<Data><Towns><TownData name=\"TOWN_1\" id=\"1\" levelcount=\"1\"><Level id=\"4\"/></TownData></Towns>" +
				"<Levels><LevelData id=\"4\" queueDataID=\"4\" townID=\"1\" waypointID=\"1\" leveltime=\"60\" goalscore=\"100\" expertscore=\"200\" perfectscore=\"300\" interior=\"True\" graveyard=\"0\" stationID=\"1\" stationLevel=\"1\" whack2ZombieCount=\"3\"/></Levels>" +
				"<WaypointFiles><FileDetails id=\"1\" description=\"first floor\"/></WaypointFiles></Data>",
				"whack2ZombieCount=\"3\"", run => GameRun.Call(run.Call("LevelDataManager", "GetInstance"), "Save")),
			["tutorialData"] = ("tutorialData.xml",
				"<TutorialData><Tutorial id=\"3\" nodeCount=\"2\" control=\"1\" trigger=\"2\" zombieIdx=\"0\" townID=\"1\" levelIdx=\"0\" x=\"100\" y=\"200\" station=\"5\"/></TutorialData>",
				"station=\"5\"", run => GameRun.Call(run.Call("TutorialManager", "GetInstance"), "Save")),
			["sideQuests"] = ("sideQuests.xml",
				"<SideQuests><sidequestdata id=\"10\" type=\"1\" town=\"1\" levelIdx=\"2\"><data key=\"intro\" value=\"SQ_INTRO\"/></sidequestdata></SideQuests>",
				"SQ_INTRO", run => GameRun.Call(run.Call("SideQuestDataManager", "GetInstance"), "Save")),
			["helpData"] = ("helpData.xml",
				"<HowToPlay><helpdata id=\"1\" title=\"HELP_TITLE1\" count=\"1\"><node text=\"HELP1_1\" image=\"page1\" collection=\"help\"/></helpdata></HowToPlay>",
				"HELP1_1", run => GameRun.Call(run.Call("HelpDataManager", "GetInstance"), "Save")),
			["gmUpgrades"] = ("gmUpgrades.xml",
				"<GMData><StationUpgrades><stationdata stid=\"1\" uplvl=\"2\" stnumber=\"0\" town=\"1\" lvlidx=\"3\" cost=\"150\" slowpatience=\"1\" pluspatience=\"2\" speedup=\"3\"/></StationUpgrades>" +
				"<AssistantUpgrades><assistantdata id=\"2\" stid=\"2\" uplvl=\"1\" town=\"2\" lvlidx=\"1\" cost=\"400\"/></AssistantUpgrades>" +
				"<BonnieUpgrades><bonniedata uplvl=\"1\" town=\"1\" lvlidx=\"2\" cost=\"250\" addresistance=\"1\" speedincrease=\"2\" attackincrease=\"3\"/></BonnieUpgrades></GMData>",
				"cost=\"150\"", run => GameRun.Call(run.Call("UpgradeManager", "GetInstance"), "Save")),
			["cutsceneData"] = ("cutsceneData.xml",
				"<CutsceneData><Cutscene name=\"Intro\" townId=\"1\" levelIndex=\"0\" playAtStart=\"True\" credits=\"False\" intro=\"True\" ending=\"False\" survey=\"False\"/></CutsceneData>",
				"name=\"Intro\"", run => GameRun.Call(run.Call("CutSceneManager", "GetInstance"), "SaveData")),
			["LocalizedPrefabData"] = ("LocalizedPrefabData.xml",
				"<Localization><Prefab name=\"GMPrefabs/UI/PauseWindow\"/></Localization>",
				"GMPrefabs/UI/PauseWindow", run => GameRun.Call(run.Call("PrefabLocaleListManager", "GetInstance"), "Save")),
			["queue"] = ("LevelQueueData/queue_4.xml",
				"<LevelQueue><Details id=\"4\" time=\"90\" goalscore=\"100\" expertscore=\"200\" perfectscore=\"300\" description=\"two zombies\"/><Zombies>" +
				"<zombie index=\"0\" id=\"1\" timeIn=\"0\" startPatience=\"30\"><activity type=\"1\" station=\"2\" var=\"0\"/></zombie>" +
				"<zombie index=\"1\" id=\"2\" timeIn=\"12\" startPatience=\"25\"/></Zombies></LevelQueue>",
				"timeIn=\"12\"", run => { object q = New(run, "LevelQueueData"); GameRun.Call(q, "Load", 4, false); GameRun.Call(q, "Save", false); }),
			["bonefix"] = ("MicrogameData/bonefix_2.xml",
				"<BoneFix><Properties id=\"2\" time=\"12\"/><Panel><Bone index=\"0\" part=\"Left arm\" tilt=\"right\" clicks=\"3\"/></Panel></BoneFix>",
				"Left arm", run => Microgame(run, "BoneFixData")),
			["chemicalz"] = ("MicrogameData/chemicalz_2.xml",
				"<ChemicalZ><Properties id=\"2\" time=\"20\" gridtype=\"GRID_2x2\" entrypipe=\"TOP\" exitpipe=\"MID\"/><Grid><Cell position=\"TOP_LEFT\" pipe=\"ELBOW\" rotation=\"ROT_90\"/></Grid></ChemicalZ>",
				"ROT_90", run => Microgame(run, "ChemicalZData")),
			["cleaning"] = ("MicrogameData/cleaning_2.xml",
				"<CleaningGame><Properties id=\"2\" time=\"15\"/><Corpse><Filth type=\"cobweb\"/><Filth type=\"bug\"/></Corpse></CleaningGame>",
				"cobweb", run => Microgame(run, "CleaningGameData")),
			["feeding"] = ("MicrogameData/feeding_2.xml",
				"<FeedingGame><Properties id=\"2\" time=\"10\"/><Plate><Food position=\"TOP_LEFT\" type=\"brains\"/></Plate><Menu><Food position=\"MID_LEFT\" type=\"worms\"/></Menu></FeedingGame>",
				"worms", run => Microgame(run, "FeedingGameData")),
			["makeup"] = ("MicrogameData/makeup_2.xml",
				"<MakeupGame><Properties id=\"2\" time=\"10\" fail_on_error=\"1\" answer=\"CAT_MASK\"/><Menu><Item position=\"MID\" type=\"CAT_MASK\"/></Menu></MakeupGame>",
				"CAT_MASK", run => Microgame(run, "MakeupGameData")),
			["photo"] = ("MicrogameData/photo_2.xml",
				"<Photo><Properties id=\"2\" time=\"10\" shuffle=\"1\" target=\"SHY\"/><Poses><Pose pose=\"SHY\" duration=\"1.5\"/></Poses></Photo>",
				"1.5", run => Microgame(run, "PhotoGameData")),
			["toothbrush"] = ("MicrogameData/toothbrush_2.xml",
				"<Toothbrush><Properties id=\"2\" time=\"10\" teethtype=\"TYPE_2\"/><Stages><Stage yellowteeth=\"1\" brushdirection=\"CIRCLE\" vertical_flip=\"0\" horizontal_flip=\"1\"><Stain type=\"STAIN_2\"/></Stage></Stages></Toothbrush>",
				"STAIN_2", run => Microgame(run, "ToothbrushGameData")),
			["whackhelper"] = ("GraveWhackHelperData/whackhelper_2.xml",
				"<GraveWhackHelperData><properties town_id=\"2\" bonus_time=\"2.5\"/><chances><chance count=\"3\" percentage=\"40\"/></chances></GraveWhackHelperData>",
				"percentage=\"40\"", run => Microgame(run, "GraveWhackHelperData")),
			["matchthree"] = ("MatchThreeData/match_three_2.xml",
				"<MatchThree><Properties goal=\"FINISH_LINE\" distance_type=\"FULL\"/>" +
				"<Track type=\"FOREST\" distance=\"100\" max_speed=\"5\" acceleration=\"1\" starting_speed=\"2\"/>" +
				"<Heroes health=\"10\" vehicle_type=\"TRAIN\" lvl1_damage=\"1\" lvl2_damage=\"2\" lvl3_damage=\"3\"/>" +
				"<Maniac health=\"20\" type=\"WALKING\" speed=\"1.5\" damage=\"2\" attack_pause=\"1\" damaged_pause=\"1\" attack_knockback=\"1\" damaged_knockback=\"1\"/>" +
				"<Dodge use_states=\"1\" recover_state=\"0\" gradual_recover=\"1\" recover_time=\"2\" normal_light_dodge=\"0.1\" normal_heavy_dodge=\"0.2\" high_light_dodge=\"0.3\" high_heavy_dodge=\"0.4\" low_light_dodge=\"0.05\" low_heavy_dodge=\"0.1\"/>" +
				"<Misc screen_distance=\"3\" speed_loss_on_hit=\"0.5\" maniac_maxdistance=\"50\" maniac_startingdistance=\"20\" max_projectiles=\"4\"/>" +
				"<Loca zombie_damage=\"1\" damage_time=\"1\" speed_lost=\"0.5\" max_zombies=\"3\" spawn_time=\"4\" attack_time=\"2\" knockback_blocked=\"0.5\"/>" +
				"<Grid><Item type=\"BOMB\"/><Item type=\"BOMB\"/></Grid></MatchThree>",
				"vehicle_type=\"TRAIN\"", run => Microgame(run, "MatchThreeData")),
		};

		static void Microgame(GameRun run, string type)
		{
			object data = New(run, type);
			GameRun.Call(data, "Load", 2);
			GameRun.Call(data, "Save");
		}

		// Save writes the table where the editor's project keeps it, in a form its own loader reads
		// back to the same table: the file saved from a saved file is the same file.
		[Theory]
		[InlineData("gmData")]
		[InlineData("LevelData")]
		[InlineData("tutorialData")]
		[InlineData("sideQuests")]
		[InlineData("helpData")]
		[InlineData("gmUpgrades")]
		[InlineData("cutsceneData")]
		[InlineData("LocalizedPrefabData")]
		[InlineData("queue")]
		[InlineData("bonefix")]
		[InlineData("chemicalz")]
		[InlineData("cleaning")]
		[InlineData("feeding")]
		[InlineData("makeup")]
		[InlineData("photo")]
		[InlineData("toothbrush")]
		[InlineData("whackhelper")]
		[InlineData("matchthree")]
		public void DataTableSaveIsReadBackAsSaved(string table)
		{
			var t = TABLES[table];
			string file = DATA + t.file;
			using (Project project = new Project(file, t.xml))
			{
				if (table == "gmUpgrades") project.Write(DATA + "gmData.xml", TABLES["gmData"].xml);
				t.save(project.Run());
				string first = project.Read(file);
				t.save(project.Run());
				Assert.Contains(t.mark, first);
				Assert.Equal(first, project.Read(file));
			}
		}
	}
}
