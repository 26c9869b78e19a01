using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Editor-side controller for the waypoint layout. It owns the scene objects for sprites, path
/// lines and special markers, while the waypoint data itself lives in the shared LevelWaypointData
/// instance.
/// </summary>
public class WaypointToolManager
{

	private const float HIT_DISTANCE_CHECK = 15f;

	//keeps a reference to the single object that is the source of the data.
	public LevelWaypointData _waypointData;

	//store the sprites and the lines representing path
	List<GMLine> _waypointLines;

	//store gamemaker objects. 
	GameObject _parent;
	GameObject _specialWPparent;
	GameObject _linesParent;
	GMLine _touchedLine;

	bool _showTouchedLine;

	//determine which waypoint was selected
	Waypoint _startWaypoint;
	public Waypoint _selectedWaypoint;
	public Waypoint _hoveredWaypoint;

	public bool _holdingWaypoint;

	//dictionary that stores the sprites based on the type.
	public Dictionary<SpecialWaypointType, SpecialWaypoint > _specialWptDatabase;

	public SpecialWaypoint _heldSpWpt;

	#region UNDO DETAILS

	public Waypoint _lastWaypointHeld;
	public Vector2 _lastWaypointPos;

	#endregion

	#region PUBLIC INTERFACE

	#region SINGLETON FUNCTIONS
	public WaypointToolManager()
	{
		Initialize();
		
	}
	
	static WaypointToolManager SINGLE_INSTANCE = null;
	
	public static WaypointToolManager GetInstance()
	{
		// Created lazily on first request. The constructor runs Initialize, which creates the
		// parent GameObjects in the scene, so the first GetInstance call has scene side effects.
		if(SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new WaypointToolManager();
		}
		return SINGLE_INSTANCE;
	}
	#endregion

	public void Initialize()
	{
		if (_waypointData == null) {
			_waypointData = LevelWaypointData.GetInstance ();
		}

		Debug.Log("CREATING WAYPOINT MANAGER");

		_selectedWaypoint = null;

		_parent = new GameObject();
		_parent.name = "waypointManager";

		_linesParent = new GameObject();
		_linesParent.name = "Lines_parent";

		GameObject leParent = new GameObject();
		_touchedLine = new GMLine(0f,0f,0f,0f,leParent);
		_touchedLine._gameObject.name = "Touched_line";
		_touchedLine.SetColor(Color.yellow);

		if(_waypointLines == null) {
			_waypointLines = new List<GMLine>();
		}

		_holdingWaypoint = false;

		//speical waypoint set up
		if( _specialWPparent == null)
		{
			_specialWPparent = new GameObject();
		}
		_specialWPparent.name = "speical waypoints";
		

		_specialWptDatabase = new Dictionary<SpecialWaypointType, SpecialWaypoint >();
		// One marker is created for each SpecialWaypointType value from 0 to 11, keyed by casting
		// the int. CheckSpecialWaypointsMoved and GetHitSpecialWaypoint index the same 0 to 11
		// range, so every key must exist.
		for(int i = 0; i < 12; i++)
		{
			SpecialWaypoint sp = new SpecialWaypoint(_specialWPparent);
			sp.Hide();
			this._specialWptDatabase.Add((SpecialWaypointType)i, sp);
		}

		_specialWptDatabase[SpecialWaypointType.EXIT].SetText("EXIT");
		_specialWptDatabase[SpecialWaypointType.ENTRANCE].SetText("ENTRANCE");
		_specialWptDatabase[SpecialWaypointType.DOORIN].SetText("DOOR_IN");
		_specialWptDatabase[SpecialWaypointType.DOOROUT].SetText("DOOR_OUT");
		_specialWptDatabase[SpecialWaypointType.MAINCHAR].SetText("BONNIE");
		_specialWptDatabase[SpecialWaypointType.ASSISTANT].SetText("BUTLER");
		_specialWptDatabase[SpecialWaypointType.ASSISTANT_UPGRADE].SetText ("BUTLER_UPGRADE");
		_specialWptDatabase[SpecialWaypointType.TOP].SetText("TOP_DRAG");
		_specialWptDatabase[SpecialWaypointType.BOTTOM].SetText("BOTTOM_DRAG");
		_specialWptDatabase[SpecialWaypointType.LEFT].SetText("LEFT_DRAG");
		_specialWptDatabase[SpecialWaypointType.RIGHT].SetText("RIGHT_DRAG");

		_heldSpWpt = null;
	}
	
	public void CreateWaypoint()
	{
		//create the actual waypoint reference
		Waypoint wpt = new Waypoint();
		// A new id is one past the last recorded id, so a last id of 7 gives 8.
		wpt._id = _waypointData._lastWaypointID +1;

		AddWaypoint(wpt);

		wpt.SetWaypointSprite(_parent);
		wpt._waypointSprite.SetScale(1.5f);
	}
	
	public int CreateWaypoint(float x, float y)
	{
		//create the actual waypoint reference
		Waypoint wpt = new Waypoint();
		wpt._id = _waypointData._lastWaypointID +1;
		// The waypoint is added to the data before its sprite is set, because AddWaypointLine
		// looks the id up in the database.
		AddWaypoint(wpt);
		
		wpt.SetWaypointSprite(_parent);
		wpt._waypointSprite.SetScale(1f);
		
		wpt.SetPosition(x,y);
		return wpt._id;

	}
	
	public void AddWaypoint(Waypoint wpt)
	{
		this._waypointData.AddWaypoint(wpt);
		
		AddWaypointLine(wpt._id);
		
	}

	public void RemoveWaypoint(Waypoint wpt)
	{
		if(this._selectedWaypoint == wpt)
		{
			this._selectedWaypoint = null;
		}
		// The id is captured before the data removal so the lines touching it can still be found
		// afterwards.
		int wptID = wpt._id;

		_waypointData.RemoveWaypoint(wpt);
		RemoveLine(wptID);
	}

	//This overloaded method will fetch the waypoint based on the id.
	public void RemoveWaypoint(int id)
	{
		RemoveWaypoint( _waypointData.GetWaypoint(id) );
	}
	
	//remove the waypoint that is currently selected
	public void RemoveSelectedWaypoint()
	{
		if(_selectedWaypoint != null)
		{
			RemoveWaypoint(_selectedWaypoint);
		}
	}

	//create a line to be rendered that shows the path
	public void AddWaypointLine(int id)
	{
		if(id < 0)
		{
			return;
		}
		Waypoint primaryWpt = this._waypointData._wayPointDatabase[id];
		
		for(int i = 0; i < primaryWpt._adjacentList.Count; i++)
		{
			int adjacentID = primaryWpt._adjacentList[i];
			// A link A–B appears in both adjacency lists, so without this check the pair would get
			// two lines, one drawn from each end.
			if(!ContainsWaypointPair(id, adjacentID))
			{
				Waypoint adjacentWpt = this._waypointData._wayPointDatabase[adjacentID];
				GMLine wayLine = new GMLine(primaryWpt._position.x,
							                primaryWpt._position.y,
				                            adjacentWpt._position.x,
				                            adjacentWpt._position.y,
				                            _linesParent);
				wayLine.SetIDs(id,adjacentID);
				
				this._waypointLines.Add(wayLine);
			}
		}
	}

	public void UpdateLinePositions()
	{
		if(_selectedWaypoint == null)
		{
			return;
		}

		for(int i = 0; i < this._waypointLines.Count; i++)
		{
			// GetOtherID gives a negative value when the line does not touch this waypoint, and
			// those lines are left alone.
			int otherID = _waypointLines[i].GetOtherID(_selectedWaypoint._id);
			
			if(otherID >= 0)
			{
				Waypoint otherWpt = this._waypointData._wayPointDatabase[otherID];
				_waypointLines[i].SetPosition(_selectedWaypoint._position.x, _selectedWaypoint._position.y, otherWpt._position.x, otherWpt._position.y);
			}
			
		}
	}

	//this overloaded method allows to specifiy a position by waypoint id.
	public void UpdateLinePositions (int wpID)
	{
		Waypoint wpt = this._waypointData.GetWaypoint(wpID);

		if(wpt == null)
			return;

		for(int i = 0; i < _waypointLines.Count; i++)
		{
			int otherID = _waypointLines[i].GetOtherID(wpt._id);
			if(otherID >= 0)
			{
				Waypoint otherWpt = _waypointData._wayPointDatabase[otherID];
				_waypointLines[i].SetPosition(wpt._position.x, wpt._position.y, otherWpt._position.x, otherWpt._position.y);
			}
		}
	}
	
	//subroutine for ending, destroy the object and remove from array.
	public void RemoveLine(int id)
	{
		// The loop walks backwards so that RemoveAt does not shift unvisited entries. Every line
		// touching the id is removed, not just the first.
		for(int i = _waypointLines.Count -1; i >= 0; i--)
		{
			if(_waypointLines[i].HasID(id))
			{
				GMLine wayLine = _waypointLines[i];
				_waypointLines.RemoveAt(i);
				MonoBehaviour.DestroyImmediate(wayLine._gameObject);
				wayLine = null;
			}
		}
	}

	//Check to see if a waypoint line already exists with f specified IDs
	public bool ContainsWaypointPair(int id1, int id2)
	{
		for(int i = 0; i < _waypointLines.Count; i++)
		{
			if(_waypointLines[i].ContainsIDs(id1, id2))
			{
				return true;
			}
		}
		return false;
	}
	
	//Check to see if the mouse is positioned over
	//a waypoint, and if so set that waypoint to selected status
	public void MouseMove(float screenX, float screenY)
	{
		//highlight logic
		//If you aren't holding a waypoint, you just want
		//to set mouse hovering 
		if(!_holdingWaypoint)
		{
			//find the waypoint you hit, -1 for not hitting any
			int hitID = GetHitWaypoint(screenX,screenY);		
			
			//take care of any logic that sets to hover
			SetHoveredWaypoint(hitID);
		}
		else if(_selectedWaypoint != null && _holdingWaypoint)
		{
			//sync the selected waypoint's position with the mouse
			_selectedWaypoint.SetPosition(screenX,screenY);

			// Only lines attached to the dragged waypoint are repositioned.
			UpdateLinePositions();

			// Any special marker pinned to this waypoint follows it during the drag.
			CheckSpecialWaypointsMoved(_selectedWaypoint._id);
		}

		//update any lines drawn
		if (_startWaypoint != null) {
			_touchedLine.SetEndPosition(screenX,screenY);
		}

		//update held special waypoint
		if(_heldSpWpt != null)
		{
			// The held marker snaps to the nearest waypoint instead of following the raw mouse
			// position. A result that is not a known id leaves the marker where it was.
			int nearestID = Map.GetInstance().NearestWayPoint((int)screenX, (int)screenY, false, true);

			//only update the sprite if the user hovered over a real waypoint
			if(_waypointData.ContainsID(nearestID))
			{
				_heldSpWpt.SetPosition( _waypointData._wayPointDatabase[nearestID]._position );
				_heldSpWpt._ID = nearestID;
				// Snapping writes straight through to the level data, so special ids stay current
				// without waiting for mouse up.
				SyncSpecialIds();
			}
			
		}

	}
	
	public bool MouseDown(float screenX, float screenY)
	{
		if(!ScreenUtils.InScreen(screenX, screenY))
		{
			return false;
		}

		//find the waypoint you hit, -1 for not hitting any
		int hitID = GetHitWaypoint(screenX,screenY);			

		// Waypoints owned by a station count as a miss here, so they can't be dragged, and the
		// click falls through to the special-marker test.
		if( StationManager.GetInstance().StationOwnsWaypoint(hitID) )
		{
			hitID = -1;
		}
		
		if(hitID >= 0)
		{
			SetSelectedWaypoint( _waypointData._wayPointDatabase[hitID] );
			_holdingWaypoint = true;

			SetLastWaypoint(_selectedWaypoint);
		}
		else {
			GetHitSpecialWaypoint(screenX,screenY);
		}

		// Returns true when either a waypoint or a special marker was grabbed.
		return _holdingWaypoint || _heldSpWpt != null;
	}

	//the 2 refers to right click btw
	public void MouseDown2(float screenX, float screenY)
	{
		// Starting a link is ignored while a waypoint is being dragged.
		if(_holdingWaypoint)
		{
			return;
		}
		
		if(!ScreenUtils.InScreen(screenX, screenY))
		{
			return;
		}
		
		//find the waypoint you hit, -1 for not hitting any
		int hitID = GetHitWaypoint(screenX,screenY);				
		if(hitID < 0)
		{
			return;
		}

		_startWaypoint = this._waypointData._wayPointDatabase[hitID];
		// The start waypoint is enlarged to show a link is in progress. Its scale is restored on
		// right-button release.
		_startWaypoint._waypointSprite.SetScale(2.0f);

		//update the line
		_touchedLine.SetPosition(_startWaypoint._position.x, _startWaypoint._position.y, screenX, screenY);
		
		//make the line visible
		_touchedLine.SetVisible(true);

	}
	
	public void MouseUp(float screenX, float screenY)
	{
		//set back
		_holdingWaypoint = false;

		if ( _heldSpWpt != null) {
			_heldSpWpt.SetScale(1.0f);
			_heldSpWpt = null;
		}
	}
	
	//The 2 refers to the right click event
	public void MouseUp2(float screenX, float screenY)
	{
		if (!ScreenUtils.InScreen(screenX, screenY)) {
			return;
		}
		if(this._startWaypoint != null)
		{
			_startWaypoint._waypointSprite.SetScale(1.0f);
			int hitWptID = GetHitWaypoint(screenX, screenY);

			if(hitWptID >= 0)
			{
				//if the two are not linked then make the waypoints adjacent
				if(!this._startWaypoint.IsAdjacent(hitWptID))
				{
					// Releasing on a waypoint toggles the link: unlinked pairs are joined and
					// linked pairs are separated. Releasing on empty space changes nothing.
					SetAdjacents(_startWaypoint._id,hitWptID);
				}
				else //already adjacent remove
				{	
					RemoveAdjacents(_startWaypoint._id,hitWptID);
				}
				
			}
		}
		
		//clean up edits
		_startWaypoint = null;
		this._touchedLine.SetVisible(false);
	}
	
	//This function determines if the user actually hits
	//a waypoint roughly, uses the HIT_DISTANCE_CHECK
	//constant to determine how close the mouse has to be
	public int GetHitWaypoint (float screenX, float screenY)
	{
		int selectedWaypointID = -1;
		//iterate over each waypoint in the dictionary
		foreach (int id1 in this._waypointData._wayPointDatabase.Keys) {
			

			//get it's screen coordinates
			Vector2 wptPos = this._waypointData._wayPointDatabase[id1]._position;

			// The hit area is a square box of plus or minus 15 pixels on each axis, edges
			// included. An offset of (15, 14) hits, while (16, 0) misses. When boxes overlap, the
			// first key found in dictionary enumeration order wins.
			if( Mathf.Abs(wptPos.x - screenX) <= HIT_DISTANCE_CHECK &&
			    Mathf.Abs(wptPos.y - screenY) <= HIT_DISTANCE_CHECK )
			{
				
				selectedWaypointID = id1;
				break;
			}
		}
		
		return selectedWaypointID;
		
	}
	
	//set a specific waypoint to be selected, this is called by the editor code
	// or even when user moves the hover around and hovers over a waypoint
	public void SetSelectedWaypoint(Waypoint wpt)
	{
		if(_selectedWaypoint != null)
		{
			this._selectedWaypoint._waypointSprite.SetScale(1.0f);
			if(!_selectedWaypoint._walkable) {
				this._selectedWaypoint._waypointSprite.SetColor(Color.magenta);
			} else {
				this._selectedWaypoint._waypointSprite.SetColor(Color.white);
			}
		}
		
		_selectedWaypoint = wpt;
		// Hover is cleared so that its 1.5 scale does not later reset the selected waypoint's 2.0
		// scale.
		SetHoveredWaypoint(-1);
		
		if(wpt == null)
			return;
		
		_selectedWaypoint._waypointSprite.SetScale(2.0f);
		this._selectedWaypoint._waypointSprite.SetColor(Color.yellow);
	}
	
	//Overloaded function set selected waypoint
	public void SetSelectedWaypoint(int id)
	{
		if(this._waypointData._wayPointDatabase.ContainsKey(id))
		{
			SetSelectedWaypoint( this._waypointData.GetWaypoint(id) );
		}
		
	}
	
	//If mouse is over a waypoint, keep track of that waypoint.
	public void SetHoveredWaypoint(int id)
	{
		if(this._hoveredWaypoint != null)
		{
			// Hovering the same waypoint again returns early, so its scale is not reset and
			// reapplied every mouse move.
			if(this._hoveredWaypoint._id == id)
			{
				return;
			}
			this._hoveredWaypoint._waypointSprite.SetScale(1.0f);
		}
		
		//if user is not hovering over a waypoint, then don't update anything.
		if(id < 0)
		{
			this._hoveredWaypoint = null;
			return;
		}
		
		this._hoveredWaypoint = this._waypointData._wayPointDatabase[id];		
		this._hoveredWaypoint._waypointSprite.SetScale(1.5f);
	}
	
	public void SetAdjacents(int id1, int id2)
	{
		this._waypointData._wayPointDatabase[id1].AddAdjacent(id2);
		this._waypointData._wayPointDatabase[id2].AddAdjacent(id1);
		
		//update the line array as well
		this.AddWaypointLine(id1);
		
	}
	
	public void RemoveAdjacents(int id1, int id2)
	{
		//remove from the gamemaker adjacency list
		this._waypointData._wayPointDatabase[id1].RemoveAdjacent(id2);
		this._waypointData._wayPointDatabase[id2].RemoveAdjacent(id1);
		
		
		//iterate to find and destroy the waypoint line
		for(int i = 0; i < _waypointLines.Count; i++)
		{
			if(_waypointLines[i].ContainsIDs(id1, id2))
			{
				GMLine wptLine = _waypointLines[i];
				_waypointLines.RemoveAt(i);
				MonoBehaviour.DestroyImmediate(wptLine._gameObject);
				wptLine = null;
				// At most one line exists for a pair, so the search stops at the first match.
				break;
			}
		}
		
	}
	
	public void SetWaypointPosition(int id, float x, float y)
	{
		if(this._waypointData.ContainsID(id))
		{
			this._waypointData._wayPointDatabase[id].SetPosition(x,y);
		}
	}

	public void Save(bool usePhone)
	{
		_waypointData.SaveLevel(usePhone);
	}

	public void Load(int id)
	{
		_waypointData.Load(id, AppManager.GetInstance().IsPhone());
	}
	
	public void LoadInTool(int id, bool usePhone)
	{
		// Reset runs before Load so that sprites and lines from the previous layout are destroyed
		// rather than orphaned.
		Reset();
		//load the main data
		_waypointData.Load(id, usePhone);
		
		//create all the waypoint sprites
		CreateWaypointSprites();

		//create the special waypoints
		if(_waypointData._exitID >= 0)
		{
			UpdateSpecialWaypoint(SpecialWaypointType.EXIT, _waypointData._exitID);
		}
		if(_waypointData._entranceID >= 0)
		{
			UpdateSpecialWaypoint(SpecialWaypointType.ENTRANCE, _waypointData._entranceID);
		}
		if(_waypointData._doorInID >= 0)
		{
			UpdateSpecialWaypoint(SpecialWaypointType.DOORIN, _waypointData._doorInID);
		}
		if(_waypointData._doorOutID >= 0)
		{
			UpdateSpecialWaypoint(SpecialWaypointType.DOOROUT, _waypointData._doorOutID);
		}
		if(_waypointData._mainCharID >= 0)
		{
			UpdateSpecialWaypoint(SpecialWaypointType.MAINCHAR, _waypointData._mainCharID);
		}
		if(_waypointData._assistantID >= 0)
		{
			UpdateSpecialWaypoint(SpecialWaypointType.ASSISTANT, _waypointData._assistantID);
		}
		if (_waypointData._assistantUpgrade >= 0) {
			UpdateSpecialWaypoint(SpecialWaypointType.ASSISTANT_UPGRADE, _waypointData._assistantUpgrade);
		}

		//load the drag limits
		if(_waypointData._topLimit < 0 || _waypointData._bottomLimit < 0 
		   || _waypointData._leftLimit < 0 || _waypointData._rightLimit < 0)
		{
			this._waypointData.SetWaypointLimits();
		}
		// Drag limits are always pushed to their markers, even when the id is unknown. In that
		// case the marker is centred but not shown.
		UpdateSpecialWaypoint(SpecialWaypointType.TOP, _waypointData._topLimit);
		UpdateSpecialWaypoint(SpecialWaypointType.BOTTOM, _waypointData._bottomLimit);
		UpdateSpecialWaypoint(SpecialWaypointType.LEFT, _waypointData._leftLimit);
		UpdateSpecialWaypoint(SpecialWaypointType.RIGHT, _waypointData._rightLimit);
	}
	
	//This function creates the sprite array, and sets each waypoint's reference to its sprite
	public void CreateWaypointSprites()
	{		
		// Handles the case after Destroy has set the data reference to null.
		if(this._waypointData == null)
		{
			Initialize();
		}
		foreach(int wptID in this._waypointData._wayPointDatabase.Keys)
		{
			this._waypointData._wayPointDatabase[wptID].SetWaypointSprite(_parent);
		}
		
		foreach(int wptID in this._waypointData._wayPointDatabase.Keys)
		{
			this.AddWaypointLine(this._waypointData._wayPointDatabase[wptID]._id);
		}
	}

	//reset waypoint array
	public void Reset()
	{
		this._selectedWaypoint = null;
		this._hoveredWaypoint = null;
		this._startWaypoint = null;
		
		this._waypointLines.Clear();
		this._waypointData.Reset();
		
		
		//destroy all the waypoints
		int childCount = _parent.transform.childCount;
		
		// Children are destroyed from last to first because the child indices shift as each one
		// goes.
		for(int i = childCount-1; i >= 0; i--)
		{
			MonoBehaviour.DestroyImmediate(_parent.transform.GetChild(i).gameObject);
		}	
		// Kept so the parent ends with no children listed.
		_parent.transform.DetachChildren();
		
		//destroy all the waypointLines
		childCount = _linesParent.transform.childCount;
		
		for(int i = childCount-1; i >= 0; i--)
		{
			MonoBehaviour.DestroyImmediate(_linesParent.transform.GetChild(i).gameObject);
		}	
		_linesParent.transform.DetachChildren();
	}

	public void SetWaypointFileID(int id)
	{
		_waypointData._id = id;
	}
	
	public int GetID()
	{
		return _waypointData._id;
	}
	
	public string GetDescription()
	{
		return _waypointData._description;
	}
	
	public void SetDescription(string s)
	{
		_waypointData._description = s;
	}

	public void ShowWaypoints()
	{
		// If even one waypoint has no sprite, sprites and lines are rebuilt for all of them.
		// Otherwise the SetVisible calls below would fail on that null sprite.
		bool createdWithNoSprites = false;
		foreach( int wptID in _waypointData._wayPointDatabase.Keys)
		{
			if(_waypointData._wayPointDatabase[wptID]._waypointSprite == null)
			{
				createdWithNoSprites = true;
				break;
			}
		}
		
		if(createdWithNoSprites)
		{
			CreateWaypointSprites();
		}
		
		foreach( int wptID in _waypointData._wayPointDatabase.Keys)
		{
			this._waypointData._wayPointDatabase[wptID]._waypointSprite.SetVisible(true);
		}
		
		foreach( GMLine wptLine in _waypointLines)
		{
			wptLine.SetVisible(true);
		}
	}

	public void HideWaypoints()
	{
		foreach( int wptID in _waypointData._wayPointDatabase.Keys)
		{
			if(_waypointData._wayPointDatabase[wptID]._waypointSprite != null)
			{
				this._waypointData._wayPointDatabase[wptID]._waypointSprite.SetVisible(false);
				this._waypointData._wayPointDatabase[wptID]._text.SetVisible(false);
			}
		}
		
		foreach( GMLine wptLine in _waypointLines)
		{
			wptLine.SetVisible(false);
		}	
	}

	public void ToggleWaypointView()
	{
		// If any waypoint sprite is visible, the toggle hides everything. Only when none are
		// visible, or none have sprites, does it show them.
		bool toggle = false;
		foreach(int wptID in _waypointData._wayPointDatabase.Keys)
		{
			if(_waypointData._wayPointDatabase[wptID]._waypointSprite != null)
			{
				toggle = this._waypointData._wayPointDatabase[wptID]._waypointSprite.IsVisible();
				if(toggle)
					break;
			}
		}
		
		if(toggle)
		{
			HideWaypoints();
		}
		else
		{
			ShowWaypoints();
		}
	}

	public void CheckSpecialWaypointsMoved(int movedID)
	{
		for(int i = 0; i < 12; i++)
		{
			SpecialWaypoint sp = _specialWptDatabase[(SpecialWaypointType)i];
			if(sp._ID == movedID)
			{
				// Every marker pinned to the moved id is repositioned, since several types can
				// share one waypoint.
				sp.SetPosition(_waypointData.GetWaypoint(movedID).GetPosition() );
			}
		}
	}
	
	//call this function if waypoints were loaded, you can't really toggle them on and off
	public void UpdateSpecialWaypoint(SpecialWaypointType type, int id)
	{
		if(_specialWptDatabase.ContainsKey(type) )
		{
			SpecialWaypoint spt = _specialWptDatabase[type];
			
			//check if the id actually is associated with a waypoint
			if(_waypointData._wayPointDatabase.ContainsKey(id))
			{
				spt._ID = id;
				spt.SetPosition ( _waypointData._wayPointDatabase[id]._position);		
				
				spt.Show();
			}
			else
			{	
				// An id that does not match a waypoint is stored as -1, and the marker is parked
				// at screen centre without being shown.
				spt._ID = -1;
				spt.SetPosition (new Vector2( GlobalVariables.SCREENWIDTH/2f,  GlobalVariables.SCREENHEIGHT/2f) );
			}
			
			// SpecialWaypoint is written back into the dictionary under the same key.
			_specialWptDatabase[type] = spt;
		}
	}
	
	public void ToggleSpecialWaypoint(SpecialWaypointType type, bool val)
	{
		if(val == true) //it wants to be turned on
		{	
			//turn it on
			if( !_waypointData._wayPointDatabase.ContainsKey( this._specialWptDatabase[type]._ID ) )
			{
				// A marker with no valid waypoint is placed on the waypoint nearest screen centre.
				// If there is none, it sits at centre and stays hidden.
				int id = Map.GetInstance().NearestWayPoint(new Vector2( GlobalVariables.SCREENWIDTH/2f,  GlobalVariables.SCREENHEIGHT/2f), true);
				if(id >= 0)
				{
					this._specialWptDatabase[type]._ID = id;
					this._specialWptDatabase[type].SetPosition( Map.GetInstance().GetPositionFromID(id));
				}
				else 
				{
					this._specialWptDatabase[type].SetPosition (new Vector2( GlobalVariables.SCREENWIDTH/2f,  GlobalVariables.SCREENHEIGHT/2f) );
				}
			}
			else
			{
				this._specialWptDatabase[type].SetPosition(Map.GetInstance().GetPositionFromID(this._specialWptDatabase[type]._ID));
			}

			// A marker is only made visible when it is attached to an existing waypoint.
			if( _waypointData._wayPointDatabase.ContainsKey( this._specialWptDatabase[type]._ID ) )
			{
				this._specialWptDatabase[type].Show();
			}

			Debug.Log("showing " + type.ToString());
		}
		else
		{
			Debug.Log("hiding " + type.ToString());
			this._specialWptDatabase[type].Hide();		
			// Hiding also clears the id, so SyncSpecialIds writes -1 into the level data.
			this._specialWptDatabase[type]._ID = -1;
		}
		
		SyncSpecialIds();
	}

	public void SyncSpecialIds()
	{
		this._waypointData._exitID =  _specialWptDatabase[SpecialWaypointType.EXIT]._ID;
		this._waypointData._entranceID = _specialWptDatabase[SpecialWaypointType.ENTRANCE]._ID;
		this._waypointData._doorInID = _specialWptDatabase[SpecialWaypointType.DOORIN]._ID;
		this._waypointData._doorOutID = _specialWptDatabase[SpecialWaypointType.DOOROUT]._ID;
		this._waypointData._mainCharID = _specialWptDatabase[SpecialWaypointType.MAINCHAR]._ID;
		this._waypointData._assistantID = _specialWptDatabase[SpecialWaypointType.ASSISTANT]._ID;
		this._waypointData._assistantUpgrade = _specialWptDatabase[SpecialWaypointType.ASSISTANT_UPGRADE]._ID;
		this._waypointData._topLimit = _specialWptDatabase[SpecialWaypointType.TOP]._ID;
		this._waypointData._bottomLimit = _specialWptDatabase[SpecialWaypointType.BOTTOM]._ID;
		this._waypointData._leftLimit = _specialWptDatabase[SpecialWaypointType.LEFT]._ID;
		this._waypointData._rightLimit = _specialWptDatabase[SpecialWaypointType.RIGHT]._ID;	
	}
	
	public void ShowDragLimits(bool show)
	{
		if(show)
		{			
			this._specialWptDatabase[SpecialWaypointType.TOP].Show();
			this._specialWptDatabase[SpecialWaypointType.BOTTOM].Show();
			this._specialWptDatabase[SpecialWaypointType.LEFT].Show();
			this._specialWptDatabase[SpecialWaypointType.RIGHT].Show();
		}
		else
		{				
			this._specialWptDatabase[SpecialWaypointType.TOP].Hide();
			this._specialWptDatabase[SpecialWaypointType.BOTTOM].Hide();
			this._specialWptDatabase[SpecialWaypointType.LEFT].Hide();
			this._specialWptDatabase[SpecialWaypointType.RIGHT].Hide();
		}
	}
	
	//Check to see if drag limit waypoints are visible.
	public bool IsDragLimitVisible()
	{
		// Visibility of all four drag limits is judged by the TOP marker alone, since
		// ShowDragLimits always changes them together.
		return _specialWptDatabase[SpecialWaypointType.TOP]._gameObject.active;
	}
	
	//This method checks if your click intersects a special waypoint's text and if it does,
	//assign it a ref to the _heldSpWpt to let it be draggable.
	public void GetHitSpecialWaypoint(float screenX, float screenY)
	{
		// The previous hold is released first, so a click that misses leaves nothing held.
		if (_heldSpWpt != null) {
			_heldSpWpt.SetScale (1.0f);
		}
		
		_heldSpWpt = null;
		
		for(int i = 0; i < 12; i++)
		{
			SpecialWaypoint sp = _specialWptDatabase[(SpecialWaypointType)i];
			// Hidden markers and markers not attached to a waypoint can't be grabbed.
			if(sp._gameObject.active)
			{
				if(_waypointData._wayPointDatabase.ContainsKey(sp._ID))
				{
					//get the position of the special waypoint's text
					Vector2 mousePos = ScreenUtils.WorldToScreen (sp._text.gameObject.transform.position);

					//now compare with the mouse's posititon
					if( Mathf.Abs(screenX - mousePos.x) < 20 && Mathf.Abs(screenY - mousePos.y) < 20 )
					{
						_heldSpWpt = sp;
						_heldSpWpt.SetScale (1.5f);
						break;
					}
				}
			}
		}
		
	}
	
	public void SetLastWaypoint(Waypoint pt)
	{
		if(pt != null)
		{
			_lastWaypointHeld = pt;
			// This records the position at the moment of grabbing, so undo returns the waypoint to
			// where the drag began.
			_lastWaypointPos = pt.GetPosition();
		}
	}
	
	public void UndoWaypointHeld()
	{
		if(_lastWaypointHeld!= null)
		{
			_lastWaypointHeld.SetPosition(_lastWaypointPos.x, _lastWaypointPos.y);
			UpdateLinePositions();
			CheckSpecialWaypointsMoved(_lastWaypointHeld._id);
		}
	}

	public void RemoveUndoDetails()
	{
		// Only the waypoint reference is cleared, and UndoWaypointHeld checks only that.
		_lastWaypointHeld = null;
	}

	public void Destroy() {
		Debug.Log ("WaypointToolManager Destroy()");
		if (_touchedLine != null && _touchedLine._gameObject != null) {
			MonoBehaviour.Destroy (_touchedLine._gameObject);
		}
		_touchedLine = null;
		_selectedWaypoint = null;
		_heldSpWpt = null;
		if (_waypointLines != null) {
			for (int i=_waypointLines.Count-1; i>=0; i--) {
				GMLine line = _waypointLines [i];
				MonoBehaviour.Destroy (line._gameObject);
				_waypointLines.RemoveAt (i);
			}
			_waypointLines.Clear();
		}
		// Marker objects are not destroyed one by one here. They go with their parent object
		// below.
		_specialWptDatabase.Clear ();
		MonoBehaviour.Destroy (_parent);
		MonoBehaviour.Destroy (_specialWPparent);
		MonoBehaviour.Destroy (_linesParent);
		if (_waypointData != null) {
			_waypointData.Reset ();
		}
		// After this, CreateWaypointSprites calls Initialize to rebuild state if the manager is
		// used again.
		_waypointData = null;
	}
	#endregion
}
