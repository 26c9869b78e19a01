/*
 * Builds a test window that shows one localized text line from a chosen cutscene. LoadIDs fills a
 * table from cutscene names to ordered lists of text keys, then copies the names into a list so
 * callers can number cutscenes from 1. Setup and CountItems take that 1-based cutscene number;
 * GetTextID turns number and node into a key, which Setup localizes and wraps into the window's
 * text. The tween's show and hide callbacks run Shown and Hidden, which keep the window state and
 * the input layer in step, and both buttons close the window through ClickedClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneTestWindow : Window
{
	/// <summary>
	/// Cutscene names in numbering order; position 0 is cutscene 1. Stays null until LoadIDs runs,
	/// so the constructor must call LoadIDs before any lookup.
	/// </summary>
	private List<string> _cutsceneIDs;

	/// <summary>
	/// Maps each cutscene name to its text keys in display order; it is filled once, and a second
	/// LoadIDs call would throw from Dictionary.Add on the repeated "Intro" key.
	/// </summary>
	private Dictionary<string, List<string>> _cutsceneTextDictionary = new Dictionary<string, List<string>>();

	public CutsceneTestWindow()
	{
		SetupWindow("CutsceneTestWindow");
		// The tween owns the show and hide timing, so state changes and input-layer pushes are
		// tied to its callbacks rather than to Show or Hide directly.
		GMTween component = _gameObject.GetComponent<GMTween>();
		component.SetupFromAbove(1.76f);
		component._windowShowEvent = Shown;
		component._windowHideEvent = Hidden;
		// The window starts hidden, which matches the deactivated game object at the end of the
		// constructor.
		_state = WindowState.HIDDEN;
		_uiType = UI_Type.CUTSCENETEST_WINDOW;
		// Buttons are wired before LoadIDs, so button setup does not depend on the cutscene data.
		AssignButtonFunctions();
		LoadIDs();
		_gameObject.SetActive(false);
	}

	public override void AssignButtonFunctions()
	{
		// Next and skip both end the test view the same way; neither one advances to another line.
		_buttons["next"]._buttonPressedEvent = ClickedClose;
		_buttons["skip"]._buttonPressedEvent = ClickedClose;
	}

	public void Setup(int cutsceneNumber, int node)
	{
		// Both numbers are 1-based; an out-of-range cutscene gives an empty key, while an
		// out-of-range node is clamped into the scene.
		string tid = GetTextID(cutsceneNumber, node);
		// Wrap width is 80% of the screen width.
		_texts["text"].WrapText(Language.Get(tid), 0.8f * GlobalVariables.SCREENWIDTH);
	}

	public string GetTextID(int cutsceneNumber, int node)
	{
		// Stays empty when the cutscene number has no entry in _cutsceneIDs.
		string result = string.Empty;
		// Converts the 1-based cutscene number to a list index; for example, 2 gives index 1,
		// "Town1_Start".
		int index = cutsceneNumber - 1;
		if (index >= 0 && index < _cutsceneIDs.Count)
		{
			List<string> list = _cutsceneTextDictionary[_cutsceneIDs[index]];
			int line = node - 1;
			if (line < 0)
			{
				line = 0;
			}
			// Keeps line within the list so list[line] does not go past the last key; every list
			// built in LoadIDs has at least two keys.
			if (line >= list.Count)
			{
				line = list.Count - 1;
			}
			result = list[line];
		}
		return result;
	}

	public void Shown()
	{
		_state = WindowState.NORMAL;
		// Input for this layer is processed only while the window is shown; Hidden pops the same
		// layer, so each push is matched by a pop.
		InputManager.GetInstance().PushLayer(eInputLayers.CUTSCENETEST_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
	}

	public void Hidden()
	{
		_state = WindowState.HIDDEN;
		InputManager.GetInstance().PopLayer(eInputLayers.CUTSCENETEST_LAYER);
	}

	public void ClickedClose()
	{
		// Hide starts the tween, and its hide callback then runs Hidden, which pops the input
		// layer.
		Hide();
		// Also removes the black fade, so closing the window clears both the window and the fade
		// behind it.
		UIManager.GetInstance().HideBlackFade();
	}

	public List<string> GetCutsceneList()
	{
		// Returns the field itself, not a copy, so a caller that changes this list also changes
		// how cutscene numbers map to names.
		return _cutsceneIDs;
	}

	/// <summary>
	/// Same 1-based numbering as GetTextID; returns 0 for an unknown number, so callers can use the
	/// result as the node range 1..count.
	/// </summary>
	public int CountItems(int cutsceneNumber)
	{
		int result = 0;
		int index = cutsceneNumber - 1;
		if (index >= 0 && index < _cutsceneIDs.Count)
		{
			// For example, cutscene 2 ("Town1_Start") gives 7.
			result = _cutsceneTextDictionary[_cutsceneIDs[index]].Count;
		}
		return result;
	}

	public override void Destroy()
	{
		// Removes the window's game object.
		UnityEngine.Object.Destroy(_gameObject);
	}

	public void LoadIDs()
	{
		// Each block builds one cutscene's key list and adds it under a name; the cutscene numbers
		// used elsewhere follow the order of the names in the key list copied at the end.
		string[] collection = new string[6] { "INTRO_SCENE0", "INTRO_SCENE1", "INTRO_SCENE2", "INTRO_SCENE3", "INTRO_SCENE4", "INTRO_SCENE5" };
		List<string> value = new List<string>(collection);
		_cutsceneTextDictionary.Add("Intro", value);
		string[] collection2 = new string[7] { "TOWN1_INTRO_BONNIE1", "TOWN1_INTRO_EVVADEX1", "TOWN1_INTRO_BONNIE2", "TOWN1_INTRO_BONNIE3", "TOWN1_INTRO_EVVADEX2", "TOWN1_INTRO_BONNIE4", "TOWN1_INTRO_EVVADEX3" };
		List<string> value2 = new List<string>(collection2);
		_cutsceneTextDictionary.Add("Town1_Start", value2);
		// "TOWN1_OUTRO_EVVADEX2" appears twice, so lines 5 and 6 of this scene show the same text.
		string[] collection3 = new string[7] { "TOWN1_OUTRO_BONNIE1", "TOWN1_OUTRO_MAYOR1", "TOWN1_OUTRO_EVVADEX1", "TOWN1_OUTRO_MAYOR2", "TOWN1_OUTRO_EVVADEX2", "TOWN1_OUTRO_EVVADEX2", "TOWN1_OUTRO_MAYOR3" };
		List<string> value3 = new List<string>(collection3);
		_cutsceneTextDictionary.Add("Town1_End", value3);
		string[] collection4 = new string[6] { "TOWN2_INTRO_BONNIE1", "TOWN2_INTRO_EVVADEX1", "TOWN2_INTRO_BONNIE2", "TOWN2_INTRO_BONNIE3", "TOWN2_INTRO_BONNIE4", "TOWN2_INTRO_EVVADEX2" };
		List<string> value4 = new List<string>(collection4);
		_cutsceneTextDictionary.Add("Town2_Start", value4);
		string[] collection5 = new string[5] { "TOWN2_OUTRO_BONNIE1", "TOWN2_OUTRO_EVVADEX1", "TOWN2_OUTRO_EVVADEX2", "TOWN2_OUTRO_BONNIE2", "TOWN2_OUTRO_BONJON" };
		List<string> value5 = new List<string>(collection5);
		_cutsceneTextDictionary.Add("Town2_End", value5);
		string[] collection6 = new string[11]
		{
			"TOWN3_INTRO_EVVADEX1", "TOWN3_INTRO_BONNIE1", "TOWN3_INTRO_OTTO1", "TOWN3_INTRO_EVVADEX2", "TOWN3_INTRO_OTTO2", "TOWN3_INTRO_BONNIE2", "TOWN3_INTRO_OTTO3", "TOWN3_INTRO_BRY", "TOWN3_INTRO_EVVADEX3", "TOWN3_INTRO_OTTO4",
			"TOWN3_INTRO_OTTO5"
		};
		List<string> value6 = new List<string>(collection6);
		_cutsceneTextDictionary.Add("Town3_Start", value6);
		string[] collection7 = new string[9] { "TOWN3_OUTRO_OTTO1", "TOWN3_OUTRO_OTTO2", "TOWN3_OUTRO_BONNIE1", "TOWN3_OUTRO_OTTO3", "TOWN3_OUTRO_OTTO4", "TOWN3_OUTRO_MANIAC", "TOWN3_OUTRO_EVVADEX1", "TOWN3_OUTRO_OTTO5", "TOWN3_OUTRO_OTTO6" };
		List<string> value7 = new List<string>(collection7);
		_cutsceneTextDictionary.Add("Town3_End", value7);
		// "SurveyEnd" sits between "Town3_End" and "Town4_Start", so it is cutscene 8 and
		// "Town4_Start" is cutscene 9.
		string[] collection8 = new string[2] { "DEMO_OUTRO_SCENE1", "DEMO_OUTRO_SCENE2" };
		List<string> value8 = new List<string>(collection8);
		_cutsceneTextDictionary.Add("SurveyEnd", value8);
		string[] collection9 = new string[13]
		{
			"TOWN4_INTRO_BONNIE1", "TOWN4_INTRO_EVVADEX1", "TOWN4_INTRO_BONNIE2", "TOWN4_INTRO_MINER1", "TOWN4_INTRO_BOGGART1", "TOWN4_INTRO_BOGGART2", "TOWN4_INTRO_EVVADEX2", "TOWN4_INTRO_BOGGART3", "TOWN4_INTRO_BONNIE3", "TOWN4_INTRO_BOGGART4",
			"TOWN4_INTRO_EVVADEX3", "TOWN4_INTRO_BOGGART5", "TOWN4_INTRO_BONNIE4"
		};
		List<string> value9 = new List<string>(collection9);
		_cutsceneTextDictionary.Add("Town4_Start", value9);
		string[] collection10 = new string[12]
		{
			"TOWN4_OUTRO_BOGGART1", "TOWN4_OUTRO_BONNIE1", "TOWN4_OUTRO_EVVADEX1", "TOWN4_OUTRO_BOGGART2", "TOWN4_OUTRO_BONNIE2", "TOWN4_OUTRO_BOGGART3", "TOWN4_OUTRO_EVVADEX2", "TOWN4_OUTRO_BOGGART4", "TOWN4_OUTRO_BOGGART5", "TOWN4_OUTRO_BONNIE3",
			"TOWN4_OUTRO_BOGGART6", "TOWN4_OUTRO_BOGGART7"
		};
		List<string> value10 = new List<string>(collection10);
		_cutsceneTextDictionary.Add("Town4_End", value10);
		string[] collection11 = new string[9] { "TOWN5_INTRO_BONNIE1", "TOWN5_INTRO_EVVADEX1", "TOWN5_INTRO_BONNIE2", "TOWN5_INTRO_EVVADEX2", "TOWN5_INTRO_BONNIE3", "TOWN5_INTRO_EVVADEX3", "TOWN5_INTRO_BONNIE4", "TOWN5_INTRO_EVVADEX4", "TOWN5_INTRO_BONNIE5" };
		List<string> value11 = new List<string>(collection11);
		_cutsceneTextDictionary.Add("Town5_Start", value11);
		string[] collection12 = new string[7] { "TOWN5_OUTRO_BONNIE1", "TOWN5_OUTRO_EVVADEX1", "TOWN5_OUTRO_STRANGER1", "TOWN5_OUTRO_BONNIE2", "TOWN5_OUTRO_STRANGER2", "TOWN5_OUTRO_EVVADEX2", "TOWN5_OUTRO_STRANGER3" };
		List<string> value12 = new List<string>(collection12);
		_cutsceneTextDictionary.Add("Town5_End", value12);
		string[] collection13 = new string[12]
		{
			"TOWN6_INTRO_EVVADEX1", "TOWN6_INTRO_ANTON1", "TOWN6_INTRO_EVVADEX2", "TOWN6_INTRO_ANTON2", "TOWN6_INTRO_ANTON3", "TOWN6_INTRO_BONNIE1", "TOWN6_INTRO_ANTON4", "TOWN6_INTRO_BONNIE2", "TOWN6_INTRO_ANTON5", "TOWN6_INTRO_YETI1",
			"TOWN6_INTRO_ANTON6", "TOWN6_INTRO_EVVADEX3"
		};
		List<string> value13 = new List<string>(collection13);
		_cutsceneTextDictionary.Add("Town6_Start", value13);
		string[] collection14 = new string[12]
		{
			"TOWN6_OUTRO_ANTON1", "TOWN6_OUTRO_EVVADEX1", "TOWN6_OUTRO_BONNIE1", "TOWN6_OUTRO_ANTON2", "TOWN6_OUTRO_BONNIE2", "TOWN6_OUTRO_ANTON3", "TOWN6_OUTRO_EVVADEX2", "TOWN6_OUTRO_BONNIE3", "TOWN6_OUTRO_ANTON4", "TOWN6_OUTRO_EVVADEX3",
			"TOWN6_OUTRO_BONNIE4", "TOWN6_OUTRO_EVVADEX4"
		};
		List<string> value14 = new List<string>(collection14);
		_cutsceneTextDictionary.Add("Town6_End", value14);
		string[] collection15 = new string[10]
		{
			"TOWN7_INTRO_ANTON1", "TOWN7_INTRO_BONNIE1", "TOWN7_INTRO_ANTON2", "TOWN7_INTRO_CHOW1", "TOWN7_INTRO_ANTON3", "TOWN7_INTRO_CHOW2", "TOWN7_INTRO_EVVADEX1", "TOWN7_INTRO_CHOW3", "TOWN7_INTRO_ANTON4", "TOWN7_INTRO_EVVADEX2"
		};
		List<string> value15 = new List<string>(collection15);
		_cutsceneTextDictionary.Add("Town7_Start", value15);
		string[] collection16 = new string[11]
		{
			"TOWN7_OUTRO_CHOW1", "TOWN7_OUTRO_BONNIEJOHNNYANTON", "TOWN7_OUTRO_CHOW2", "TOWN7_OUTRO_BONNIE1", "TOWN7_OUTRO_ANTON1", "TOWN7_OUTRO_EVVADEX1", "TOWN7_OUTRO_BONNIE2", "TOWN7_OUTRO_CHOW3", "TOWN7_OUTRO_GRAVEMANIAC1", "TOWN7_OUTRO_ANTON2",
			"TOWN7_OUTRO_EVVADEX2"
		};
		List<string> value16 = new List<string>(collection16);
		_cutsceneTextDictionary.Add("Town7_End", value16);
		string[] collection17 = new string[4] { "TOWN8_INTRO_EVVADEX1", "TOWN8_INTRO_GRAVEMANIAC1", "TOWN8_INTRO_BONNIE1", "TOWN8_INTRO_EVVADEX2" };
		List<string> value17 = new List<string>(collection17);
		_cutsceneTextDictionary.Add("Town8_Start", value17);
		string[] collection18 = new string[4] { "TOWN8_OUTRO1_EVVADEX1", "TOWN8_OUTRO1_BONNIE1", "TOWN8_OUTRO1_EVVADEX2", "TOWN8_OUTRO2_BONNIE1" };
		List<string> value18 = new List<string>(collection18);
		_cutsceneTextDictionary.Add("Town8_End", value18);
		string[] collection19 = new string[12]
		{
			"TOWN9_INTRO_EVVADEX1", "TOWN9_INTRO_BONNIE1", "TOWN9_INTRO_PELE1", "TOWN9_INTRO_PELE2", "TOWN9_INTRO_BONNIEJOHNNY", "TOWN9_INTRO_PELE3", "TOWN9_INTRO_PELE4", "TOWN9_INTRO_BONNIE2", "TOWN9_INTRO_EVVADEX2", "TOWN9_INTRO_PELE5",
			"TOWN9_INTRO_EVVADEX3", "TOWN9_INTRO_PELE6"
		};
		List<string> value19 = new List<string>(collection19);
		_cutsceneTextDictionary.Add("Town9_Start", value19);
		string[] collection20 = new string[10]
		{
			"TOWN9_OUTRO1_EVVADEX1", "TOWN9_OUTRO1_PELE1", "TOWN9_OUTRO1_BONNIE1", "TOWN9_OUTRO1_PELE2", "TOWN9_OUTRO1_BONNIEJOHNNY1", "TOWN9_OUTRO1_PELE3", "TOWN9_OUTRO1_GRAVEMANIAC1", "TOWN9_OUTRO1_EVVADEX2", "TOWN9_OUTRO1_BONNIE2", "TOWN9_OUTRO1_EVVADEX3"
		};
		List<string> value20 = new List<string>(collection20);
		_cutsceneTextDictionary.Add("Town9_End", value20);
		string[] collection21 = new string[14]
		{
			"TOWN10_INTRO_GRAVEMANIAC1", "TOWN10_INTRO_EVVADEX1", "TOWN10_INTRO_CHEF1", "TOWN10_INTRO_BONNIE2", "TOWN10_INTRO_CHEF2", "TOWN10_INTRO_EVVADEX2", "TOWN10_INTRO_CHEF3", "TOWN10_INTRO_EVVADEX3", "TOWN10_INTRO_PACO1", "TOWN10_INTRO_EVVADEX4",
			"TOWN10_INTRO_PACO2", "TOWN10_INTRO_EVVADEX5", "TOWN10_INTRO_PACO3", "TOWN10_INTRO_BONNIE3"
		};
		List<string> value21 = new List<string>(collection21);
		_cutsceneTextDictionary.Add("Town10_Start", value21);
		string[] collection22 = new string[16]
		{
			"TOWN10_OUTRO_PACO1", "TOWN10_OUTRO_EVVADEX1", "TOWN10_OUTRO_PACO2", "TOWN10_OUTRO_BONNIE1", "TOWN10_OUTRO_PACO3", "TOWN10_OUTRO_ELBOTANICO1", "TOWN10_OUTRO_ELBOTANICO2", "TOWN10_OUTRO_PACO4", "TOWN10_OUTRO_ELBOTANICO3", "TOWN10_OUTRO_ELBOTANICO4",
			"TOWN10_OUTRO_BONNIE2", "TOWN10_OUTRO_EVVADEX2", "TOWN10_OUTRO_PASTRYCHEF1", "TOWN10_OUTRO_PACO5", "TOWN10_OUTRO_EVVADEX3", "TOWN10_OUTRO_ELBOTANICO5"
		};
		List<string> value22 = new List<string>(collection22);
		_cutsceneTextDictionary.Add("Town10_End", value22);
		// "Ending" is cutscene 23, just before "Credits".
		string[] collection23 = new string[3] { "OUTRO_SCENE0", "OUTRO_SCENE1", "OUTRO_SCENE2" };
		List<string> value23 = new List<string>(collection23);
		_cutsceneTextDictionary.Add("Ending", value23);
		// The credits entries are heading keys in the same text table as the scene lines, so the
		// window shows them like any other line.
		string[] collection24 = new string[20]
		{
			"LOC_DEVELOPED_BY", "LOC_CREATED_BY", "LOC_CREATIVE_LEAD", "LOC_LEAD_GAME_DESIGNER", "LOC_LEVEL_AND_SYSTEMS_DESIGNER", "LOC_LEAD_ARTIST", "LOC_ARTISTS", "LOC_LEAD_ENGINEER", "LOC_ENGINEERING", "LOC_CINEMATICS",
			"LOC_GAME_TESTERS", "LOC_MUSIC", "LOC_PRODUCER", "LOC_ASSOCIATE_PRODUCER", "LOC_ADDITIONAL_ART", "LOC_ADDITIONAL_SFX", "LOC_SPECIAL_THANKS", "LOC_THANK_YOU_FOR_PLAYING", "LOC_ORIGINAL_TEAM", "LOC_PORTING_TEAM"
		};
		List<string> value24 = new List<string>(collection24);
		_cutsceneTextDictionary.Add("Credits", value24);
		// Copies the names into a list after every Add, so it holds all 24 cutscenes; any cutscene
		// added later must be added before this line to get a number.
		_cutsceneIDs = new List<string>(_cutsceneTextDictionary.Keys);
	}
}
