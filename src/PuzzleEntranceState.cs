/*
 * Walks the main character from the level entrance to its start point, then shows the intro popup
 * and waits for it to close. Update steps the character each frame. When the character stops,
 * ShowPopup hooks the popup's end event to EntranceFinsihed, which forwards to
 * _stateFinishedEvent.
 */
using UnityEngine;

public class PuzzleEntranceState: GameState
{
	public StateFinishedEvent 	_stateFinishedEvent;
	private bool				_showingPopup;
	public PuzzleEntranceState()
	{
	}

	public delegate void 		StateFinishedEvent ();

	public string 	GetName(){return "PuzzleEntranceState";}
	public void 	Start()
	{	
		Vector2 destination 	= LevelWaypointData.GetInstance().GetMainCharPos();
		Vector2 entracePosition 	= LevelWaypointData.GetInstance().GetEntrancePos();
		
		// The character is placed at the entrance before the path request, so the walk begins
		// there.
		Singleton.GetInstance()._mainCharacter._moveEntity.SetPosition(entracePosition.x,entracePosition.y);
		Singleton.GetInstance()._mainCharacter.GoToPointThruPath(destination.x,destination.y);
		_showingPopup = false;
		LORVOZAFunctions.LogMiniGameStart("graveyard_puzzle_" + LevelManager.GetInstance()._townID);
	}
	
	public void 	Stop()
	{
	
	}
	
	public void Update(float delta)
	{
		Singleton.GetInstance()._mainCharacter.Update();
		
		// The flag makes this fire once. On that same frame the popup also gets its first Update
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
		// Keeps the intro from being started a second time.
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
			// With no listener attached, the entrance cannot hand over, and this is reported as an
			// error rather than ignored.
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
		return true;
	}
	public bool MouseUp(float x,float y)
	{
		return true;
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
