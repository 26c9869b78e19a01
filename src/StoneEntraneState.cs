/*
 * Walks the main character from the level entrance to its start point for a stone defense level,
 * then shows the intro popup. Update steps the character each frame. Once it stops, ShowPopup sets
 * EntranceFinsihed as the popup's end event, and that method passes completion on to
 * _stateFinishedEvent.
 */
using UnityEngine;

public class StoneEntraneState: GameState
{
	public StateFinishedEvent 	_stateFinishedEvent;
	private bool				_showingPopup;
	public StoneEntraneState()
	{
	}

	public delegate void 		StateFinishedEvent ();

	public string 	GetName(){return "WhackEntranceState";}
	public void 	Start()
	{	
		Vector2 destination 	= LevelWaypointData.GetInstance().GetMainCharPos();
		Vector2 entracePosition 	= LevelWaypointData.GetInstance().GetEntrancePos();
		
		// Placing the character at the entrance first makes the path start there.
		Singleton.GetInstance()._mainCharacter._moveEntity.SetPosition(entracePosition.x,entracePosition.y);
		Singleton.GetInstance()._mainCharacter.GoToPointThruPath(destination.x,destination.y);
		_showingPopup = false;
		LORVOZAFunctions.LogMiniGameStart("graveyard_stonedefense_" + LevelManager.GetInstance()._townID);
	}
	
	public void 	Stop()
	{
	
	}
	
	public void Update(float delta)
	{
		Singleton.GetInstance()._mainCharacter.Update();
		
		// Fires once because of the flag, and the popup gets its first Update on the same frame
		// from the block below.
		if(Singleton.GetInstance()._mainCharacter._moveEntity.IsMoving() == false && _showingPopup == false)
		{
			ShowPopup();
		}
		
		if(_showingPopup == true)
		{
			LevelPopup.GetInstance().Update();
		}

	}
	
	private void ShowPopup()
	{
		// Stops the intro from being started again.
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
			// With no listener attached, the entrance cannot hand over, so the missing handler is
			// logged as an error.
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
