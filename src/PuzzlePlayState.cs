/*
 * Runs the puzzle round. Start shows the whack-pattern HUD, and each Update refreshes the HUD, the
 * main character and the puzzle manager in that order. Mouse input goes to the puzzle manager, and
 * the down and up handlers return true whatever the manager does.
 */
using UnityEngine;

public class PuzzlePlayState: GameState
{	
	private WhackHud			_hud;
	
	public PuzzlePlayState()
	{
	}

	public string 	GetName(){return "PuzzleLoadState";}
	public void 	Start()
	{
		// Casts the HUD window to WhackHud; a window of another type makes the cast throw.
		_hud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		_hud.ShowWhackPatternHud();
	}
	
	public void 	Stop()
	{
		_hud = null;
	}
	
	public void Update(float delta)
	{
		_hud.Update();
		
		Singleton.GetInstance()._mainCharacter.Update();
		PuzzleManager.GetInstance().Update();
	}
	public void Pause(){}
	public void Resume(){}
	public bool IsFinished()
	{
		return false;
	}
	public bool MouseDown(float x,float y)
	{
		PuzzleManager.GetInstance().MouseDown(x,y);
		return true;
	}
	public bool MouseUp(float x,float y)
	{
		PuzzleManager.GetInstance().MouseUp(x,y);
		return true;
	}
	public void MouseMove(float x,float y)
	{
		PuzzleManager.GetInstance().MouseMove(x,y);
	}
	public void MouseDown2(float x,float y)
    {
    }
    public void MouseUp2(float x,float y)
    {
    }
}
