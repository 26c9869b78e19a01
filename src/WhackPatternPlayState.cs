/*
 * Runs the whack-pattern round after loading. Start takes the main character, the station manager,
 * the HUD and the pattern window from their singletons. It also sizes the slot machine from the
 * level's _whack2ZombieCount and starts the whack manager. Update then ticks each of these every
 * frame. Stop drops the character and station references, so Update must not run after Stop.
 */
using UnityEngine;

public class WhackPatternPlayState  : GameState
{
    private MainCharacter _bonnie;
	private StationManager _stationManager;
    private WhackHud _hud;
    private WhackPatternHud _pattern;
    private WhackPatternManager _whackMan;
    
    private Vector2 _mousePos;
    private Vector2 _mouseDownPos;
    
    public WhackPatternPlayState()
    {
    }
	
    public string GetName()
    {
        return "WhackPlayState";
    }
	
	public void Start()
	{
		_stationManager = StationManager.GetInstance();
		
        _bonnie = Singleton.GetInstance()._mainCharacter;
		
        // The cast throws if a window other than a WhackHud is registered under HUD.
        _hud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
        _hud.ShowWhackPatternHud();
		
        _pattern = (WhackPatternHud)UIManager.GetInstance().GetWindow(UI_Type.WHACK_PATTERN);
		
        _pattern.SetUpSlotMachine(LevelManager.GetInstance()._levelData._whack2ZombieCount);
		
        _whackMan = WhackPatternManager.GetInstance();
        
        _pattern.Show();
        
        _whackMan.Start();
	}

	public void Stop()
    {
		_bonnie = null;

		_stationManager = null;

        _pattern.Hide();
        Debug.Log("hiiiiide");
	}

	public void Update(float delta)
	{
		_hud.Update();
        _pattern.Update();
		_stationManager.UpdateGrave();
		
        _whackMan.Update();

		_bonnie.Update();

        _mousePos.x = Input.mousePosition.x;
        _mousePos.y = Input.mousePosition.y;
        // Right-button release is polled here every frame by passing the current mouse position to
        // MouseUp2.
        MouseUp2(_mousePos.x, _mousePos.y);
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
        bool successfulClick = _whackMan.MouseDown(x, y);
		_mouseDownPos.x = x;
		_mouseDownPos.y = y;
        return successfulClick;
    }
    
    public bool MouseUp(float x, float y)
    {
        return true;
    }
    
    public void MouseMove(float x, float y)
    {
		_stationManager.GetHitStation(x, y);
    }

    public void MouseDown2(float x, float y)
	{

	}
    
    public void MouseUp2(float x, float y)
    {
		// Releasing the right button clears the main character's whole task queue.
		if(!Input.GetMouseButtonUp(1))
		{
			return;
		}
		
		_bonnie._taskQueue.RemoveAllTasks();
    }
}
