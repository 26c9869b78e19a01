/*
 * Walks the main character from the entrance to its start point, then runs the level intro popup
 * and reports completion when it closes. Start positions the character, starts the path and logs
 * the pattern mini-game start. Update moves the character and opens the popup on the first frame
 * the character stops moving. After that, Update advances the popup every frame. The popup's end
 * callback raises _stateFinishedEvent.
 */
using UnityEngine;

public class WhackPatternEntranceState : GameState
{
    public StateFinishedEvent _stateFinishedEvent = null;
    /// <summary>
    /// Set once the popup has opened. Nothing here resets it until the next Start.
    /// </summary>
    bool _showingPopup;
    
    public string GetName()
    {
        return "WhackEntranceState";
    }

    public void Start()
    {
        Vector2 pos             = LevelWaypointData.GetInstance().GetMainCharPos();
        Vector2 entrance        = LevelWaypointData.GetInstance().GetEntrancePos();
        Singleton.GetInstance()._mainCharacter._moveEntity.SetPosition(entrance.x, entrance.y);
        Singleton.GetInstance()._mainCharacter.GoToPointThruPath(pos.x, pos.y);
        _showingPopup   = false;
        LORVOZAFunctions.LogMiniGameStart("graveyard_whackpattern_"+LevelManager.GetInstance()._townID);
    }

    public void Stop()
    {

    }

    /// <summary>
    /// The character keeps updating while the popup runs.
    /// </summary>
    public void Update(float delta)
    {
        Singleton.GetInstance()._mainCharacter.Update();
        // The popup opens on the first frame the character is not moving.
        if (!Singleton.GetInstance()._mainCharacter._moveEntity.IsMoving() && !_showingPopup)
        {
            ShowPopup();
        }

        if (_showingPopup)
        {
            LevelPopup.GetInstance().Update();
        }
    }

    private void ShowPopup()
    {
        // Guards against starting the intro twice.
        if (_showingPopup) return;
        // The callback is attached before the intro begins, so the end of the intro reaches
        // EntranceFinsihed.
        LevelPopup.GetInstance()._endPopupEvent = new LevelPopup.EndPopupEvent(EntranceFinsihed);
        LevelPopup.GetInstance().StartIntro();
        _showingPopup   = true;
    }

    private void EntranceFinsihed()
    {
        if (_stateFinishedEvent != null)
        {
            _stateFinishedEvent();
        }
        else
        {
            // With no handler attached, the end of the intro is only logged, and this state never
            // finishes by itself because IsFinished returns false.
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
    public delegate void StateFinishedEvent();
}
