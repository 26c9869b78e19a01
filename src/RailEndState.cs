/*
 * Closes a rail defense round. Start idles the cart, burns any remaining zombies and logs the
 * finish, choosing a wait of 2 seconds if anything burned and 1 second otherwise. Update counts
 * that wait down while unpaused and keeps the bullets moving. When the wait runs out it hides the
 * bullets and shows the summary.
 */
using UnityEngine;

public class RailEndState: GameState
{
	private float 	_delay;
	public RailEndState()
	{
	}

	public string 	GetName(){return "RailEndState";}
	public void 	Start()
	{	
		RailDefenseManager.GetInstance()._railCart.PlayIdleAnimation();

		bool burnedAnyZombie = ZombieManager.GetInstance().BurnAllZombies();
		if(burnedAnyZombie)
		{
			_delay = 2.0f;
		}else
		{//directly go to summary, because no zombie needs to be burned
			_delay = 1.0f;
		}
		
		LORVOZAFunctions.LogMiniGameFinished("graveyard_raildefense_" + LevelManager.GetInstance()._townID);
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
			
			
			// Bullets keep updating only while the delay is positive.
			RailDefenseManager.GetInstance().UpdateBullets();
			
			// True on exactly one frame, so the bullets are hidden and the summary is shown once.
			if(_delay <= 0.0f)
			{
				RailDefenseManager.GetInstance().HideBullets();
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
