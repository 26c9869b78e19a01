/*
 * Runs the whack round. Each Update advances the HUD, the graves, the zombies and the main
 * character, then checks for a right-button release. A press records whether it hit a zombie,
 * which station it started on and where it happened; the power-up crate can take the press over.
 * On release, a press and release on the same station queues a whack task for that station.
 * Otherwise an accepted click sends the character walking to the pointer. A right-button release
 * cancels all of the character's tasks and movement.
 */
using UnityEngine;

public class WhackPlayState : GameState
{
    ZombieManager _zombieManager;
    MainCharacter _bonnie;
    StationManager _stationManager;
    /// <summary>
    /// The station under the last press, kept so MouseUp can require the release to land on the
    /// same station.
    /// </summary>
    Station _mouseDownStation;
    WhackHud _hud;
    Vector2 _mousePos;
    Vector2 _mouseDownPos;
    /// <summary>
    /// Whether the current press may become a walk command. It is false after a zombie hit or a
    /// crate press, and it is cleared on every release.
    /// </summary>
    bool _considerClick;

    public string GetName()
    {
        return GetType().Name;
    }

    public void Start()
    {
        _zombieManager      = ZombieManager.GetInstance();
        _stationManager     = StationManager.GetInstance();
        _bonnie             = Singleton.GetInstance()._mainCharacter;
        _hud        = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
        _hud.Show();
    }

    public void Stop()
    {
        _bonnie             = null;
        _stationManager     = null;
        _zombieManager      = null;
        _mouseDownStation   = null;
        _hud = null;
    }

    public void Update(float delta)
    {
        _hud.Update();

        _stationManager.UpdateGrave();
        _zombieManager.UpdateWhackGame();

        _bonnie.Update();

        _mousePos.x         = Input.mousePosition.x;
        _mousePos.y         = Input.mousePosition.y;
        // The button state is polled here each frame. MouseUp2 ignores the coordinates it is
        // given.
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
        // A zombie hit on the press turns off the walk click.
        bool h      = _zombieManager.MouseDownWhack(x, y);

        _mouseDownPos.x     = x;
        _mouseDownPos.y     = y;
        _considerClick      = !h;

        _mouseDownStation   = _stationManager.GetHitStation(x, y);
        // A press taken by the crate clears both the station and the walk click.
        if (_zombieManager._powerUpCrate.MouseDown(x, y))
        {
            _mouseDownStation   = null;
            _considerClick      = false;
        }

        return h;
    }

    public bool MouseUp(float x, float y)
    {
        // A zombie hit on release skips both the station task and the walk.
        bool h      = _zombieManager.MouseUpWhack(x, y);

        bool usedStation    = false;
        if (!h)
        {
            if (_mouseDownStation != null)
            {
                Station s           = _stationManager.GetHitStation(x, y);
                // For example, a press on station A followed by a release on station A queues a
                // whack task. A release on station B does not.
                if (s == _mouseDownStation)
                {
                    usedStation     = _bonnie.AddWhackTask(s);
                }
            }

            // If AddWhackTask returns false, the press can still fall through to a walk.
            if (_considerClick && !usedStation)
            {
                if (GameUtils.ConsiderClick(_mouseDownPos.x, _mouseDownPos.y, x, y))
                {
                    _bonnie.WalkToPoint(x, y);
                }
            }
        }
        _considerClick  = false;

        // Returns true for every release, whatever was hit.
        return true;
    }

    public void MouseMove(float x, float y)
    {
        _zombieManager.MouseMoveWhack(x, y);
        _stationManager.GetHitStation(x, y);
    }

    public void MouseDown2(float x, float y)
    {
        
    }

    public void MouseUp2(float x, float y)
    {
        // Only acts on the frame the right button (button 1) is released.
        if (!Input.GetMouseButtonUp(1)) return;

        _bonnie._taskQueue.RemoveAllTasks();
        _bonnie._targetStation  = null;
        _bonnie.StopBonnieMovement();
    }
}
