/*
 * Closes a pattern-whack round. Start stops the sound effects, kills all zombies, sets the main
 * character idle, keeps the pattern HUD and logs the finish. Update plays the character animation
 * through a 2.5-second countdown, then shows the level summary and hides the pattern HUD once.
 */
using UnityEngine;

public class WhackPatternEndState : GameState
{
    float _timer            = 0f;
    WhackPatternHud _pattern;

    public string GetName()
    {
        return "EndState";
    }

    public void Start()
    {
    	// Sound effects stop at the start of this outro rather than when the summary appears.
    	AppManager.GetInstance().StopAllSFX();
        _timer = 2.5f;
        WhackPatternManager.GetInstance().KillAllZombies();
        Singleton.GetInstance()._mainCharacter.SetState(MainCharState.IDLE);

        // The cast throws if the WHACK_PATTERN window is not a WhackPatternHud. A null result
        // makes Hide fail later.
        _pattern    = (WhackPatternHud)UIManager.GetInstance().GetWindow(UI_Type.WHACK_PATTERN);
        LORVOZAFunctions.LogMiniGameFinished("graveyard_whackpattern_" + LevelManager.GetInstance()._townID);
    }

    public void Stop()
    {

    }

    public void Update(float delta)
    {
        if (_timer > 0f)
        {
            // Counts down with Time.deltaTime rather than the delta argument. Once the timer is at
            // or below zero the block is skipped, so the summary opens once.
            _timer -= Time.deltaTime;
            Singleton.GetInstance()._mainCharacter.UpdateAnimation();

            if (_timer <= 0f)
            {
                UIManager.GetInstance().ShowLevelSummary();
                _pattern.Hide();
            }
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
        // Returns true for every press and release during the outro.
        return true;
    }

    public bool MouseUp(float x, float y)
    {
        return true;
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
