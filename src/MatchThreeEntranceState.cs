/*
 * Opening state for the match-three chase: Start plays the entrance animation and logs the start
 * for the current town. When the animation calls back EntranceFinsihed, the owner's
 * _stateFinishedEvent is raised. The state does no per-frame work and passes mouse input on.
 */
using UnityEngine;

public class MatchThreeEntranceState : GameState
{
	public delegate void StateFinishedEvent();

	public StateFinishedEvent _stateFinishedEvent;

	private bool _showingPopup;

	public string GetName()
	{
		return "MatchThreeEntranceState";
	}

	public void Start()
	{
		MatchThreeManager.GetInstance().PlayEntranceAnimation(EntranceFinsihed);
		LORVOZAFunctions.LogMiniGameStart("chase_town_" + LevelManager.GetInstance()._townID);
	}

	public void Stop()
	{
	}

	public void Update(float delta)
	{
	}

	private void ShowPopup()
	{
	}

	/// <summary>
	/// Callback handed to PlayEntranceAnimation; with no handler assigned, it only logs an error.
	/// </summary>
	public void EntranceFinsihed()
	{
		if (_stateFinishedEvent != null)
		{
			_stateFinishedEvent();
		}
		else
		{
			Debug.LogError("Cannot find Entrance state finished event.");
		}
	}

	public void Pause()
	{
	}

	public void Resume()
	{
	}

	public bool IsFinished()
	{
		return false;
	}

	public bool MouseDown(float x, float y)
	{
		return false;
	}

	public bool MouseUp(float x, float y)
	{
		return false;
	}

	public void MouseMove(float x, float y)
	{
	}

	public void MouseDown2(float x, float y)
	{
	}

	public void MouseUp2(float x, float y)
	{
	}
}
