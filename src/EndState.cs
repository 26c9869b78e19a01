/*
 * Runs the end-of-level sequence. Start stops sounds and logs the result; in the funeraria scene
 * it also sets a delay before the sparkle. When that delay runs out, EndSparkle shows the
 * END_POPUP, and the popup's end callback, ShowSummary, opens the summary window. While the game
 * is paused, Update only passes pause changes to the popup. Otherwise it keeps stations, side
 * quests, the popup and the summary ticking. _stateType moves from CLEAN_STATION_SPARKLE to
 * SHOW_POPUP to SHOW_SUMMARY.
 */
using UnityEngine;

public class EndState : GameState{
    bool _paused;
    EndStateType _stateType;
    FunerariaSummary _summaryWindow;
    float _delay = 1.5f;
    
    public string GetName(){
        return "EndState";
    }

    public void Start(){
        AppManager.GetInstance().StopAllSFX();
        PowerUpManager.GetInstance().HideWindows();

        if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA){
            SideQuestManager.GetInstance().CheckLevelEnd();
            _stateType = EndStateType.CLEAN_STATION_SPARKLE;
            // A failing side quest takes priority with a delay of 2; clean stations lengthen the
            // wait to 3; otherwise the default of 1.5 stays.
            if (SideQuestManager.GetInstance().CauseLevelFail())
            {
                _delay = 2;
            }
            else if (StationManager.GetInstance().CheckCleanStations())
            {
                _delay = 3f;
            }
        }
        else{
            // Other scenes start at SHOW_SUMMARY, so the delay in Update runs out without calling
            // EndSparkle.
            _stateType = EndStateType.SHOW_SUMMARY;
        }

        // Seeding _paused from the current pause state means the first Update sends no SetPause
        // call unless the pause state changes.
        _paused = Singleton.GetInstance().CheckPause();

        Window window = UIManager.GetInstance().GetWindow(UI_Type.HUD);
        if (window != null){
            ((MainHud)window)._gameEnded = true;
        }

        int townId = LevelManager.GetInstance()._townID;
        int levelNumber = LevelManager.GetInstance()._levelIndex + 1;
        bool zombiesWokeUp = ZombieManager.GetInstance()._zombieWokeUp > 0;
        bool zombiesEscaped = ZombieManager.GetInstance()._escapedFunerariaCounter > 0;
        LORVOZAFunctions.LogLevelFinished(townId, levelNumber, zombiesWokeUp, zombiesEscaped);
        // A failure is logged only when queue data exists and the total score is below its goal.
        if (LevelManager.GetInstance()._selectedQueueData != null && LevelManager.GetInstance()._totalScore < 
            LevelManager.GetInstance()._selectedQueueData._goalScore)
        {
            LORVOZAFunctions.LogLevelFailed(townId, levelNumber);
        }
    }

    public void Stop(){
    }

    public void Update(float delta){
        bool pause = Singleton.GetInstance().CheckPause();
        // While paused, the delay, popup and managers are frozen; only a change in pause state
        // reaches the popup.
        if(pause){
            if(_paused != pause)
                LevelPopup.GetInstance().SetPause(pause);
            _paused = pause;
            return;
        }
        
        if(_delay > 0){
            _delay -= delta;
            // Example: with _delay at 1.5 and delta at 0.5, the third frame brings it to 0 and
            // fires EndSparkle once; later frames skip this block.
            if(_delay <= 0 && _stateType == EndStateType.CLEAN_STATION_SPARKLE){
                EndSparkle();
            }
        }

        if (_stateType == EndStateType.SHOW_POPUP){
            LevelPopup.GetInstance().Update();
        }

        StationManager.GetInstance().Update();
        SideQuestManager.GetInstance().Update();
        
        // This catches the frame on which pause switches from true to false and tells the popup.
        if(_paused != pause)
            LevelPopup.GetInstance().SetPause(pause);
        
        _paused = pause;

        if(_summaryWindow != null)
            _summaryWindow.Update();
    }

    private void EndSparkle()
    {
        Window window = UIManager.GetInstance().GetWindow(UI_Type.TOWN_NAME);
        if (window != null)
        {
            NoMessWindow ret = (NoMessWindow)window;
            ret.Hide();
        }

        AppManager.GetInstance().PlaySFX("game_end", false);
        // Pausing through the UI is switched off before the end popup starts.
        UIManager.GetInstance()._allowPause = false;
        _stateType = EndStateType.SHOW_POPUP;
        LevelPopup.GetInstance().SetType(LevelPopupType.END_POPUP);
        // The popup's end callback moves the state on to the summary.
        LevelPopup.GetInstance()._endPopupEvent = ShowSummary;
        LevelPopup.GetInstance().StartIntro();

        Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
        if (hud != null)
        {
            hud.Hide();
        }
    }

    private void ShowSummary(){
        _stateType = EndStateType.SHOW_SUMMARY;
        UIManager.GetInstance().ShowLevelSummary();
        // Keeping the window lets Update tick it every frame.
        _summaryWindow = (FunerariaSummary)UIManager.GetInstance().GetWindow(UI_Type.FUNERARIA_SUMMARY);
    }

    public void Pause(){
    }

    public void Resume(){
    }

    public bool IsFinished(){
        return false;
    }

    public bool MouseDown(float x, float y){
        return true;
    }

    public bool MouseUp(float x, float y){
        return true;
    }

    public void MouseMove(float x, float y)
    {
    }

    public void MouseDown2(float x, float y){
    }
    public void MouseUp2(float x, float y){
    }
}
