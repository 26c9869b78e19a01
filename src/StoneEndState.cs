/*
 * Ends a stone defense round. Start marks the manager as ended, crashes any remaining zombies,
 * picks a wait and logs the finish. Update keeps the manager running while the wait counts down
 * unpaused, then hides the bullets and shows the summary once.
 */
using UnityEngine;

public class StoneEndState: GameState
{
	private float 	_delay;
	public StoneEndState()
	{
	}

	public string 	GetName(){return "StoneEndState";}
	public void 	Start()
	{	
		StoneDefenseManager.GetInstance()._end = true;

		bool crash = ZombieManager.GetInstance().CrashAllZombies();
		if(crash == true)
		{
			// With zombies crashed, the wait is 1.5 seconds in town 8 and 3 seconds elsewhere.
			if(LevelManager.GetInstance()._townID == 8)
			{
				_delay = 1.5f;
			}else
			{
				_delay = 3.0f;
			}
		}else
		{//directly go to summary, because no zombie needs to be crashed
			// At 60 fps this short wait lasts about 12 frames before the summary.
			_delay = 0.2f;
		}
		
		LORVOZAFunctions.LogMiniGameFinished("graveyard_stonedefense_" + LevelManager.GetInstance()._townID);
	}
	
	public void 	Stop()
	{
		// Leaving the state silences all sound effects.
		AppManager.GetInstance().StopAllSFX();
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
			
			// The manager is advanced here only while the delay is positive; after the summary
			// this state stops driving it.
			StoneDefenseManager.GetInstance().Update(delta);
			
			if(_delay <= 0.0f)
			{
				StoneDefenseManager.GetInstance().HideBullets();
				UIManager.GetInstance().ShowLevelSummary();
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
