/*
 * Drives the rail cart in from past the right screen edge to its parking point, then plays the
 * intro popup. Once the cart stops, ShowPopup points the popup's end event at EntranceFinsihed,
 * which passes completion on to _stateFinishedEvent.
 */
using UnityEngine;

public class RailEntranceState: GameState
{
	public StateFinishedEvent 	_stateFinishedEvent;
	private bool				_showingPopup;
	public RailEntranceState()
	{
	}

	public delegate void 		StateFinishedEvent ();

	public string 	GetName(){return "RailEntranceState";}
	public void 	Start()
	{	
		Vector2 parkingPosition = LevelWaypointData.GetInstance().GetMainCharPos();
		// Copying the parking point keeps its y value while only x is moved off screen.
		Vector2 startPosition 	= parkingPosition;
		
		// If SCREENWIDTH were 1024, the cart would start at x 1074 and drive left to the parking
		// x.
		startPosition.x = GlobalVariables.SCREENWIDTH + 50;//calculate from right to left
		RailDefenseManager.GetInstance()._railCart.SetStartPosition();
		// Runs after SetStartPosition and passes only the x coordinate.
		RailDefenseManager.GetInstance()._railCart.SetPosition(startPosition.x);
		RailDefenseManager.GetInstance()._railCart._moveEntity.GoStraightToPoint(parkingPosition.x,parkingPosition.y);
		
		_showingPopup = false;
		LORVOZAFunctions.LogMiniGameStart("graveyard_raildefense_" + LevelManager.GetInstance()._townID);
	}
	
	public void 	Stop()
	{
	
	}
	
	public void Update(float delta)
	{
		// The else keeps the popup from being opened and updated in one frame, so its first Update
		// comes on the next frame.
		if(_showingPopup == true)
		{
			LevelPopup.GetInstance().Update();
		}
		else if(RailDefenseManager.GetInstance()._railCart.IsMoving() == false)
		{
			ShowPopup();
		}
	}
	
	private void ShowPopup()
	{
		// Keeps the intro from being started twice.
		if(_showingPopup == true) return;
		
		LevelPopup.GetInstance()._endPopupEvent = new LevelPopup.EndPopupEvent(EntranceFinsihed);

		LevelPopup.GetInstance().StartIntro();
		_showingPopup=true;
	}
	
	private void EntranceFinsihed()
	{
		if(_stateFinishedEvent != null)
		{
			_stateFinishedEvent();
		}else{
			// A missing listener leaves the entrance unable to hand over, so it is logged as an
			// error.
			Debug.LogError("Cannot find Entrance state finished event.");	
		}
	}
	public void Pause(){}
	public void Resume(){}
	public bool IsFinished()
	{
		return false;
	}
	public bool MouseDown(float x,float y)
	{
		return false;
	}
	public bool MouseUp(float x,float y)
	{
		return false;
	}
	public void MouseMove(float x,float y)
	{
	}
	public void MouseDown2(float x,float y)
    {
    }
    public void MouseUp2(float x,float y)
    {
    }
}
