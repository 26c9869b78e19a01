/*
 * Runs a match-three round. Start plays the idle animations and shows the HUD, and each Update
 * refreshes the HUD and then advances the manager. All three mouse handlers pass straight to the
 * manager, along with its results.
 */
using UnityEngine;

public class MatchThreePlayState: GameState
{
	private MatchThreeManager 	_matchThreeManager;
	private MatchThreeHud		_hud;
	
	public MatchThreePlayState()
	{
	}

	public string 	GetName(){return "MatchThreeEntranceState";}
	public void 	Start()
	{	
		_matchThreeManager = MatchThreeManager.GetInstance();
		_matchThreeManager.PlayIdleAnimations();
		// Expects the HUD window to be a MatchThreeHud, such as the one added during loading; a
		// HUD of another type makes this cast throw.
		_hud = (MatchThreeHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		_hud.Show();
	}
	
	public void 	Stop()
	{
	
	}
	
	public void Update(float delta)
	{
		_hud.Update();
		_matchThreeManager.Update(delta);
	}
	public void Pause(){}
	public void Resume(){}
	public bool IsFinished()
	{
		return false;
	}
	public bool MouseDown(float x,float y)
	{
		return _matchThreeManager.MouseDown(x,y);
	}
	public bool MouseUp(float x,float y)
	{
		return _matchThreeManager.MouseUp(x,y);
	}
	public void MouseMove(float x,float y)
	{
		_matchThreeManager.MouseMove(x,y);
	}
	public void MouseDown2(float x,float y)
    {
    }
    public void MouseUp2(float x,float y)
    {
    }
}
