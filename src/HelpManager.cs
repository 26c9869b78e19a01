/*
 * Builds and runs the how-to-play screen as a lazily created singleton. The constructor
 * instantiates the help prefab under a new parent object, wires the arrow and back buttons to the
 * Clicked methods, and makes one toggle panel per help entry. A panel hit in MouseDown calls
 * ClickedPanel, which shows page 1 of that entry through DisplayHelp. SetState switches between
 * the panel list and a single page, and DisplayHelp remembers the shown entry and page so the
 * arrows can step through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpManager {
	private static HelpManager SINGLE_INSTANCE = null;
	public static HelpManager GetInstance()
	{
		if(SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new HelpManager();
		}
		return SINGLE_INSTANCE;
	}
	
	private GameObject _parentObject;
	private Button _leftButton;
	private Button _rightButton;
	private Button _backButton;
	private Dictionary<int, Button> _helpButtons;
	private GMSprite _image;
	private GMText _text;
	private GMText _page;
	
	private HelpData _focusedData;
	/// <summary>
	/// Page numbers here and in DisplayHelp start at 1; GetHelpNode is given node - 1.
	/// </summary>
	private int _focusedNode = 1;
	private HelpViewState _state;
	
	public HelpManager() {
		// set up
		Initialize();
		// get things
		LoadParts();
	}
	
	private void Initialize() {
		if(_parentObject == null) {
			_parentObject = new GameObject("HelpManager");
		}
	}
	
	private void LoadParts() {
		GameObject prefab = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Help/HelpObject"));
		Assertion.AssertNotNull(prefab, "HelpObject");
		prefab.transform.parent = _parentObject.transform;
		
		GameObject scalingObject = prefab.transform.FindChild("positioning").gameObject;
		
		_leftButton = GetButton(scalingObject, "button_left");
		_rightButton = GetButton(scalingObject, "button_right");
		_backButton = GetButton(prefab, "button_back");
		
		_leftButton.InitializeFromPrefab();
		_rightButton.InitializeFromPrefab();
		_backButton.InitializeFromPrefab();
		
		_leftButton._buttonPressedEvent = ClickedLeft;
		_rightButton._buttonPressedEvent = ClickedRight;
		_backButton._buttonPressedEvent = ClickedBack;
		
		_leftButton.SetVisible(false);
		_rightButton.SetVisible(false);
		
		_helpButtons = new Dictionary<int, Button>();
		
		// Help entries are read by ids 1 through CountHelpData, and each id expects a child named
		// button_panel_ plus that id.
		for (int i = 1; i <= HelpDataManager.GetInstance().CountHelpData(); i++) {	
			Button panel = GetButton(scalingObject, "button_panel_" + i);
			panel.InitializeFromPrefab();
			panel.SetButtonAsToggle(true);
			
			HelpData data = HelpDataManager.GetInstance().GetHelpData(i);
			panel.SetText(Language.Get(data._titleID));
		
			_helpButtons.Add(i, panel);
		}
		
		_image = GetSprite(scalingObject, "image");
		_text = GetText(scalingObject, "text_help");
		_page = GetText(scalingObject, "text_page");
		
		GMText title = GetText(scalingObject, "text_header");
		title.SetText(Language.Get("HOWTOPLAY_BUTTON"));
		
		// initialize
		_state = HelpViewState.DETAILS_VIEW;
		// _state is set to the other view first because SetState returns early when nothing
		// changes; this forces a full pass that shows the panels and hides the page parts.
		SetState (HelpViewState.BUTTONS_VIEW);
	}
	
	/// <summary>
	/// Returns null when obj has no child of that name; GetSprite and GetText work the same way.
	/// </summary>
	private Button GetButton(GameObject obj, string childName) {
		Transform child = obj.transform.FindChild(childName);
		if (child != null)
				return child.gameObject.GetComponent<Button>();
			return null;
	}
	
	private GMSprite GetSprite(GameObject obj, string childName) {
		Transform child = obj.transform.FindChild(childName);
		if (child != null)
				return child.gameObject.GetComponent<GMSprite>();
			return null;
	}
	
	private GMText GetText(GameObject obj, string childName) {
		Transform child = obj.transform.FindChild(childName);
		if (child != null)
				return child.gameObject.GetComponent<GMText>();
			return null;
	}
	
	public void ClickedBack() {
		// Back leaves for the main menu only from the panel list; from a page it returns to the
		// list.
		if (_state == HelpViewState.BUTTONS_VIEW) {
			LevelManager.GetInstance().GoToMainMenu();
		} else {
			SetState(HelpViewState.BUTTONS_VIEW);
		}
	}
	
	public void ClickedLeft() {
		// _focusedData is null while the panel list shows, so the arrows do nothing there.
		if (_focusedData != null)
			DisplayHelp(_focusedData._ID, _focusedNode-1);
	}
	
	public void ClickedRight() {
		if (_focusedData != null)
			DisplayHelp(_focusedData._ID, _focusedNode+1);
	}
	
	public void ClickedPanel(int panelID) {
		// Only the chosen panel stays toggled on, e.g. clicking panel 2 turns panels 1 and 3 off.
		foreach (int panel in _helpButtons.Keys) {
			Button button = _helpButtons[panel];
			
			button.SetToggleValue(panel == panelID);
		}
		
		DisplayHelp(panelID, 1);
	}
	
	public bool MouseDown(float x, float y) {
		bool wasHit = false;
		// The || stops at the first button that reports a hit, so later buttons do not receive
		// this press.
		wasHit = wasHit || _leftButton.MouseDown(x, y);
		wasHit = wasHit || _rightButton.MouseDown(x, y);
		wasHit = wasHit || _backButton.MouseDown(x, y);
		
		if (!wasHit) {
			// Panels are tested only when no arrow or back button was hit, and only the first
			// panel hit is handled; a panel hit does not change the returned value.
			foreach (int panel in _helpButtons.Keys) {
				Button button = _helpButtons[panel];
				
				if (button.MouseDown(x, y)) {
					ClickedPanel(panel);
					break;
				}
			}
		}
		
		return wasHit;
	}
	
	public void MouseMove(float x, float y) {
		_leftButton.MouseMove(x, y);
		_rightButton.MouseMove(x, y);
		_backButton.MouseMove(x, y);
		
		foreach (int panel in _helpButtons.Keys) {
			Button button = _helpButtons[panel];
			
			button.MouseMove(x, y);
		}
	}
	
	public bool MouseUp(float x, float y) {
		bool wasHit = false;
		
		wasHit = wasHit || _leftButton.MouseUp(x, y);
		wasHit = wasHit || _rightButton.MouseUp(x, y);
		wasHit = wasHit || _backButton.MouseUp(x, y);
		
		return wasHit;
	}
	
	public void DisplayHelp(int id, int node) {
		HelpData helpData = HelpDataManager.GetInstance().GetHelpData(id);
		
		if (helpData == null) {
			Debug.LogError("No data id: " + id);
			return;
		}
		
		// Out-of-range pages fall back to page 1, e.g. asking for page 6 of a 5-page entry shows
		// page 1.
		if (node > helpData._nodeCount || node <= 0) {
			node = 1;
		}
		
		HelpNode helpNode = helpData.GetHelpNode(node-1);
		
		if (helpNode == null) {
			Debug.LogError("No node data: " + node);
			return;
		}
		
		SetState(HelpViewState.DETAILS_VIEW);
		
		_image.SetSpriteDetails("SpriteCollections/Help/" + helpNode._collection, helpNode._image);	
		
		string textID = helpNode._textID;
		
		// Entry 4, page 12 reads its text from the key with _MOBILE appended.
		if (id == 4 && node == 12)
		{
			textID += "_MOBILE";
		}
		
		_text.WrapText(Language.Get(textID), 550f);
		_page.SetText(node + " / " + helpData._nodeCount);
		
		_focusedData = helpData;
		_focusedNode = node;
		
		_leftButton.SetVisible(_focusedNode != 1);
		// Left is hidden on page 1 and right on the last page, which keeps the arrow handlers
		// within range.
		_rightButton.SetVisible(_focusedNode < _focusedData._nodeCount);
	}
	
	public void SetState(HelpViewState newState) {
		if (_state == newState) {
			return;
		}
		
		_state = newState;
		
		bool newValue = _state == HelpViewState.BUTTONS_VIEW;
		
		foreach (int panel in _helpButtons.Keys) {
			Button button = _helpButtons[panel];
			
			button.SetVisible(newValue);
		}
		
		_image.SetVisible(!newValue);
		_text.SetVisible(!newValue);
		_page.SetVisible(!newValue);
		
		// Returning to the list hides both arrows and clears _focusedData, disabling the arrow
		// handlers until a panel is chosen again.
		if (newValue) {
			_leftButton.SetVisible(false);
			_rightButton.SetVisible(false);
			_focusedData = null;
		}
	}
	
	public void Destroy() {
		_helpButtons.Clear();
		_helpButtons = null;
		_leftButton = null;
		_rightButton = null;
		_image = null;
		_text = null;
		// Clearing the singleton lets the next GetInstance build a fresh screen; destroying the
		// parent also removes the prefab instance under it.
		SINGLE_INSTANCE = null;
		Object.Destroy(_parentObject);
	}
}
