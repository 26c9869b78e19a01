/*
 * Closes a whack round with a 2.5-second outro. Start stops station work, clears the main
 * character's targets and tasks, sets it idle and logs the finish. It logs game completion too
 * when this is the last town. Update counts the timer down, hides the zombies once at the 1-second
 * mark, and at zero stops the sound effects and shows the level summary.
 */
using UnityEngine;

public class WhackEndState : GameState
{
    float _timer = 0f;

    public string GetName()
    {
        return "EndState";
    }

    public void Start()
    {
        _timer = 2.5f;
        ZombieManager.GetInstance().TriggerParticles();
        StationManager.GetInstance().StopStationActivities();

        Singleton.GetInstance()._mainCharacter.RemoveAllTargets();
        Singleton.GetInstance()._mainCharacter.RemoveAllTasks();
        Singleton.GetInstance()._mainCharacter.SetState(MainCharState.IDLE);
        LORVOZAFunctions.LogMiniGameFinished("graveyard_whack_" + LevelManager.GetInstance()._townID);

        if (LevelManager.GetInstance()._townID == GlobalVariables.LAST_TOWN)
        {
            LORVOZAFunctions.LogGameCompleted();
        }
    }

    public void Stop()
    {

    }

    public void Update(float delta)
    {
        // Once the timer reaches zero this block never runs again, so the summary is shown only
        // once.
        if (_timer > 0f)
        {
            float oldTimer  = _timer;
            // Counts down with Time.deltaTime, not the delta argument.
            _timer -= Time.deltaTime;
            // True only on the frame the timer crosses 1 second, which is 1.5 seconds into the
            // outro, so HideZombies runs once.
            if (_timer <= 1f && oldTimer > 1f)
            {
                ZombieManager.GetInstance().HideZombies();
            }

            Singleton.GetInstance()._mainCharacter.UpdateAnimation();
            
            if(_timer <= 0f)
            {
                AppManager.GetInstance().StopAllSFX();
                UIManager.GetInstance().ShowLevelSummary();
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
        // Returns true for every press, where the load and entrance states return false.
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
