/*
 * Walks the main character in from the exit point, then shows the level-intro windows in turn.
 * Once the character stops, the VIP window or the new-zombie window is shown if the level has one.
 * The start popup follows when that window is hidden, or at once when there is neither. The
 * popup's end callback raises _stateFinishedEvent. The flags _showNewZombie and _showingPopup keep
 * each step from repeating on later frames.
 */
using UnityEngine;

public class EntranceState : GameState{
    public delegate void StateFinishedEvent();
    public StateFinishedEvent _stateFinishedEvent;
    bool _showingPopup;

    int _numNewZombie = 0;
    bool _showNewZombie = false;
    bool _needVIPwindow = false;

    public string GetName(){
        return "LoadState";
    }

    public void Start(){
        Vector2 pos = LevelWaypointData.GetInstance().GetMainCharPos();
        Vector2 exitpos = LevelWaypointData.GetInstance().GetExitPos();

        Singleton.GetInstance()._mainCharacter._moveEntity.SetPosition(exitpos.x, exitpos.y);
        Singleton.GetInstance()._mainCharacter.GoToPointThruPath(pos.x, pos.y);

        _showingPopup = false;

        // A value of -1 from GetNewZombie means there is no new zombie to introduce, which sends
        // Update straight to the popup.
        _numNewZombie = ZombieManager.GetInstance().GetNewZombie();
        _needVIPwindow = SideQuestManager.GetInstance().HasVIP();
        _showNewZombie = false;

        LORVOZAFunctions.LogLevelStart(LevelManager.GetInstance()._townID, LevelManager.GetInstance()._levelIndex + 1);
    }

    public void Stop(){}

    public void Update(float delta){
        Singleton.GetInstance()._mainCharacter.Update();
        Door.GetInstance().Update();

        // Nothing is shown until the walk-in has finished.
        if(!Singleton.GetInstance()._mainCharacter._moveEntity.IsMoving() && !_showingPopup){
            // The VIP and new-zombie windows share _showNewZombie and the NEW_ZOMBIE window, so
            // once the VIP window is set up, the new-zombie window is not shown during this
            // entrance.
            if (_needVIPwindow && !_showNewZombie)
                ShowVIPWindow();
            else if (_numNewZombie == -1 && !_showNewZombie)
                ShowPopup();
            else if (!_showNewZombie)
                ShowNewZombieWindow();
            else if (_showNewZombie) {
                // The NEW_ZOMBIE window exists only if LoadState.LoadNine added it, under the same
                // new-zombie and VIP checks made here.
                NewZombieWindow window = (NewZombieWindow) UIManager.GetInstance().GetWindow(UI_Type.NEW_ZOMBIE);
                if (window._state == WindowState.HIDDEN){
                    ShowPopup();
                    // _showingPopup is now true, so this branch is not reached again after the
                    // window is destroyed.
                    window.Destroy();
                    window = null;
                }
            }
        }

        if(_showingPopup){
            LevelPopup.GetInstance().Update();
        }
    }

    private void ShowPopup(){
        if (_showingPopup)
            return;

        // LoadState.LoadTen set this popup to START_POPUP; its end callback finishes this state.
        LevelPopup.GetInstance()._endPopupEvent = EntranceFinished;
        LevelPopup.GetInstance().StartIntro();
        _showingPopup = true;
    }

    private void ShowNewZombieWindow(){
        if (!_showNewZombie)
        {
            _showNewZombie = true;

            NewZombieWindow window = (NewZombieWindow)UIManager.GetInstance().GetWindow(UI_Type.NEW_ZOMBIE);
            window.Setup(_numNewZombie);
        }
    }

    private void ShowVIPWindow()
    {
        if (!_showNewZombie)
        {
            _showNewZombie = true;

            string vipName = SideQuestManager.GetInstance().GetVIPIntro();
            string vipImage = SideQuestManager.GetInstance().GetVIPImage();

            NewZombieWindow window = (NewZombieWindow)UIManager.GetInstance().GetWindow(UI_Type.NEW_ZOMBIE);
            window.SetupVIP(vipName, vipImage);

            Debug.Log("vipName " + vipName + ",  vipImage " + vipImage);
        }
    }

    public void Pause(){}

    public void Resume(){}

    public bool IsFinished(){
        return false;
    }

    public bool MouseDown(float x, float y){
        return true;
    }

    public bool MouseUp(float x, float y){
        return true;
    }

    public void MouseMove(float x, float y){}
    public void MouseDown2(float x, float y){}
    public void MouseUp2(float x, float y){}

    private void EntranceFinished(){
        if (_stateFinishedEvent != null)
            _stateFinishedEvent();
        else
            Debug.LogError("Cannot find Entrance state finished event.");
    }
}
