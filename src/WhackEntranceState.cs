/*
 * Walks the main character from the level entrance to its start point, then plays the level intro
 * popup. Start places the character at the entrance, sends it along a path to its position and
 * logs the mini-game start. Update moves the character and, on the first frame it stands still,
 * opens the popup. From then on Update drives the popup. When the popup ends, EntranceFinsihed
 * raises _stateFinishedEvent.
 */
using UnityEngine;

public class WhackEntranceState : GameState
{
    public StateFinishedEvent _stateFinishedEvent = null;
    /// <summary>
    /// Becomes true once the popup has started and is never cleared here, so the popup opens at
    /// most once per Start.
    /// </summary>
    bool _showingPopup;
    
    public string GetName()
    {
        return GetType().Name;
    }

    public void Start()
    {
        Vector2 pos             = LevelWaypointData.GetInstance().GetMainCharPos();
        Vector2 entrance        = LevelWaypointData.GetInstance().GetEntrancePos();
        Singleton.GetInstance()._mainCharacter._moveEntity.SetPosition(entrance.x, entrance.y);
        Singleton.GetInstance()._mainCharacter.GoToPointThruPath(pos.x, pos.y);
        _showingPopup   = false;
        LORVOZAFunctions.LogMiniGameStart("graveyard_whack_"+LevelManager.GetInstance()._townID);
    }

    public void Stop()
    {

    }

    public void Update(float delta)
    {
        Singleton.GetInstance()._mainCharacter.Update();
        // Checked after the character's update, so the popup opens on the same frame the character
        // stops.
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
        // Repeats the caller's guard, so a second call cannot restart the intro.
        if (_showingPopup) return;
        // The end callback is registered before StartIntro, so it is in place if the intro
        // finishes right away.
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
            // Without a handler, the popup's end is only logged, and the state stays put because
            // IsFinished is always false.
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
