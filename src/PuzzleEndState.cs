/*
 * Ends a graveyard puzzle. Start settles the score, buries the graves and logs the finish. Update
 * then waits two unpaused seconds before showing the level summary with a win or fail sound.
 */
using UnityEngine;

public class PuzzleEndState: GameState
{
	private float 	_delay;
	public PuzzleEndState()
	{
	}

	public string 	GetName(){return "PuzzleLoadState";}
	public void 	Start()
	{	
		_delay = 2.0f;
		
		if(PuzzleManager.GetInstance().AllMatch())
		{
			AppManager.GetInstance().PlaySFX("collectcash",false);
		}else
		{
			// An incomplete puzzle wipes the total score, yet both outcomes play the same sound
			// here.
			LevelManager.GetInstance()._totalScore = 0;
			AppManager.GetInstance().PlaySFX("collectcash",false);
		}
		
		PuzzleManager.GetInstance().BuryAllGraves();
		LORVOZAFunctions.LogMiniGameFinished("graveyard_puzzle_" + LevelManager.GetInstance()._townID);
	}
	
	public void 	Stop()
	{
	
	}
	
	public void Update(float delta)
	{
		if(Singleton.GetInstance().CheckPause())
		{
			return;
		}
		if(_delay > 0.0f)
		{
			_delay -= delta;
			// The delay crosses zero on exactly one frame and then stays at or below zero, so this
			// block never runs again and the summary and sound fire once.
			if(_delay <= 0.0f)
			{
				UIManager.GetInstance().ShowLevelSummary();
                // AllMatch is asked again at this point rather than being stored from Start.
                if(PuzzleManager.GetInstance().AllMatch())
                {
                    AppManager.GetInstance().PlaySFX("level_win", false);
                } 
                else
                {
			        AppManager.GetInstance().PlaySFX("level_fail", false);
                }
			}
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
