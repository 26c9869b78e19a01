/*
 * Runs a rail defense round. Start caches both managers and shows the HUD, and each Update
 * refreshes the HUD, then the zombies, then the rail manager. A press goes to the power-up crate
 * first and falls through to the rail manager only when the crate does not take it.
 */
using UnityEngine;

public class RailPlayState: GameState
{
	public ZombieManager			_zombieManager;
	public RailDefenseManager		_railDefManager;
	private WhackHud				_hud;
	
	public RailPlayState()
	{
	}

	public string 	GetName(){return "WhackEntranceState";}
	public void 	Start()
	{	
		_zombieManager = ZombieManager.GetInstance();
		_railDefManager = RailDefenseManager.GetInstance();
		_hud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		_hud.Show();
	}
	
	public void 	Stop()
	{
		// Clears the cached managers but keeps _hud.
		_railDefManager = null;
		_zombieManager = null;
	}
	
	public void Update(float delta)
	{
		_hud.Update();
		_zombieManager.UpdateRailDefense();
		_railDefManager.Update(delta);
	}
	public void Pause(){}
	public void Resume(){}
	public bool IsFinished()
	{
		return false;
	}
	public bool MouseDown(float x,float y)
	{
		// The rail manager sees the press only when the crate returns false.
		if(_zombieManager._powerUpCrate.MouseDown(x,y) == false)
		{
			_railDefManager.MouseDown(x,y);
		}
		
		// Returns false whether or not anything used the press.
		return false;
	}
	public bool MouseUp(float x,float y)
	{
		_railDefManager.MouseUp(x,y);
		return false;
	}
	public void MouseMove(float x,float y)
	{
		_railDefManager.MouseMove(x,y);
	}
	public void MouseDown2(float x,float y)
    {
    }
    public void MouseUp2(float x,float y)
    {
    }
}
