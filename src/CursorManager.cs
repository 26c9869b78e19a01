/*
 * Draws a custom mouse cursor as a tk2d sprite that follows the pointer and swaps between an idle
 * and a pressed image. Initialize must run first: it caches the sprite, fills two tables mapping
 * each CursorType to an idle and a pressed sprite name, and selects the normal cursor. SetCursor
 * turns a type into two sprite ids, and Update switches between them as the left button goes down
 * and up.
 */
using UnityEngine;
using System.Collections.Generic;

class CursorManager : MonoBehaviour {
	
	/// <summary>
	/// Idle sprite names per cursor type; _cursorDragAssignment holds the names shown while the
	/// left button is held. Both need a key for every type passed to SetCursor, since the
	/// Dictionary indexer throws on a missing key.
	/// </summary>
	private Dictionary<CursorType, string> _cursorDefaultAssignment;
	private Dictionary<CursorType, string> _cursorDragAssignment;
	
	private const string ZOMBIE_POINT		= "default";
	private const string ZOMBIE_CLICK		= "default_click";
	private const string ZOMBIE_OPEN		= "drag";
	private const string ZOMBIE_GRAB		= "drag_click";
	private const string HAMMER				= "micro_bonefix";
	private const string HAMMER_TIME		= "micro_bonefix_click";
	private const string MALLET				= "whack";
	private const string MALLET_TIME		= "whack_click";
	private const string CLIPPER			= "micro_cleansing";
	private const string TOOTHBRUSH			= "micro_toothbrush";
	private const string CROSSHAIR			= "target";
	
	/// <summary>
	/// Sprite ids in the sprite's current collection, filled by SetCursorIds; they stay 0 until a
	/// lookup runs.
	/// </summary>
	private int _currentCursor = 0;
	private int _currentClick = 0;
	private CursorType _currentType;
	
	private tk2dSprite _cursorSprite;
	/// <summary>
	/// Depth captured in Initialize so Update moves the cursor in x and y without changing its z.
	/// </summary>
	private float z;
	
	private bool _click;
	
	public void Initialize() {
		z 		= transform.position.z;
		_click 	= false;
		
		_cursorSprite = gameObject.GetComponent<tk2dSprite>();
		
		_cursorDefaultAssignment 	= new Dictionary<CursorType, string>();
		_cursorDragAssignment 		= new Dictionary<CursorType, string>();
		
		_cursorDefaultAssignment.Add(CursorType.NORMAL, 		ZOMBIE_POINT);
		_cursorDefaultAssignment.Add(CursorType.DRAG, 			ZOMBIE_OPEN);
		_cursorDefaultAssignment.Add(CursorType.WHACK, 			MALLET);
		_cursorDefaultAssignment.Add(CursorType.BONE_FIX, 		HAMMER);
		_cursorDefaultAssignment.Add(CursorType.CROSSHAIR, 		CROSSHAIR);
		_cursorDefaultAssignment.Add(CursorType.CLIPPER,		CLIPPER);
		_cursorDefaultAssignment.Add(CursorType.TOOTHBRUSH,		TOOTHBRUSH);
		
		_cursorDragAssignment.Add(CursorType.NORMAL, 			ZOMBIE_CLICK);
		_cursorDragAssignment.Add(CursorType.DRAG, 				ZOMBIE_GRAB);
		_cursorDragAssignment.Add(CursorType.WHACK, 			MALLET_TIME);
		_cursorDragAssignment.Add(CursorType.BONE_FIX, 			HAMMER_TIME);
		// Crosshair, clipper and toothbrush use the same name in both tables, so pressing shows no
		// change for them.
		_cursorDragAssignment.Add(CursorType.CROSSHAIR, 		CROSSHAIR);
		_cursorDragAssignment.Add(CursorType.CLIPPER,			CLIPPER);
		_cursorDragAssignment.Add(CursorType.TOOTHBRUSH,		TOOTHBRUSH);
		
		SetCursor(CursorType.NORMAL);
	}
	
	void Update() {
		float worldPosX = ScreenUtils.ScreenToWorldX(Input.mousePosition.x);
		float worldPosY = ScreenUtils.ScreenToWorldY(Input.mousePosition.y);
		transform.position = new Vector3(worldPosX, worldPosY, z);
		
		// Handle clicking
		if(Input.GetMouseButtonDown(0)) {
			_click = true;
			// _click is remembered so a SetCursor call made while the button is held shows the new
			// type's pressed image.
			_cursorSprite.SwitchCollectionAndSprite(_cursorSprite.Collection, _currentClick);
		}
		else if(Input.GetMouseButtonUp(0)) {
			_click = false;
			_cursorSprite.SwitchCollectionAndSprite(_cursorSprite.Collection, _currentCursor);
		}
	}
	
	public void SetCursor(CursorType type) {
		// A repeated call with the active type does nothing, so the sprite ids are not looked up
		// again.
		if(_currentType == type)
			return;
		
		_currentType = type;
		
		SetCursorIds(_cursorDefaultAssignment[_currentType], _cursorDragAssignment[_currentType]);
		
		if(_click)
			_cursorSprite.SwitchCollectionAndSprite(_cursorSprite.Collection, _currentClick);
		else
			_cursorSprite.SwitchCollectionAndSprite(_cursorSprite.Collection, _currentCursor);
	}
	
	public void SetVisibility(bool show) {
		gameObject.SetActive(show);
		// Showing the custom cursor hides the system cursor, and hiding it brings the system
		// cursor back.
		Screen.showCursor = !show;
	}
	
	private void SetCursorIds(string normal, string click) {
		_currentCursor = _cursorSprite.Collection.GetSpriteIdByName(normal);
		_currentClick = _cursorSprite.Collection.GetSpriteIdByName(click);
	}
}
