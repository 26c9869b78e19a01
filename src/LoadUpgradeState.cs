/*
 * Loads the upgrade scene in eleven steps spread across frames, much like the level load. Each
 * Update runs the delegate at _loadCount and advances the loading-screen frame, and steps 5 to 9
 * are slowed by _timer. Unlike the level load, it always rebuilds the level data and the main
 * character. Finishing is tied to the popup, not the step count. LoadNine sets up the
 * UPGRADE_POPUP with LoadFinished as its end callback, and LoadTen starts its intro and sets
 * loadCount. From then on, Update ticks the popup each frame until the popup raises
 * _stateFinishedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadUpgradeState : GameState{
    /// <summary>
    /// This is separate from _loadCount: it stays 0 until LoadTen sets it to 10, and it alone
    /// drives IsFinished and the popup updates.
    /// </summary>
    int loadCount;
    public delegate void StateFinishedEvent();
    public StateFinishedEvent _stateFinishedEvent;
    public Loading _loadscreen;
    delegate void LoadDelegates();
    List<LoadDelegates> _loadDelegateList;

    int _loadCount;
    float _timer;
    float _loadDelay;

    public string GetName(){
        return "LoadState";
    }

    public void Start(){
        _loadDelegateList = new List<LoadDelegates>();
        _loadDelegateList.Clear();

        _loadDelegateList.Add(LoadZero);
        _loadDelegateList.Add(LoadOne);
        _loadDelegateList.Add(LoadTwo);
        _loadDelegateList.Add(LoadThree);
        _loadDelegateList.Add(LoadFour);
        _loadDelegateList.Add(LoadFive);
        _loadDelegateList.Add(LoadSix);
        _loadDelegateList.Add(LoadSeven);
        _loadDelegateList.Add(LoadEight);
        _loadDelegateList.Add(LoadNine);
        _loadDelegateList.Add(LoadTen);

        _loadCount = 0;

        _loadscreen.SetVisible(true);
        _loadscreen.SetFrame(1);
        _loadscreen.SetText("LOADING1");
        
        AppManager.GetInstance().PlayBGM("upgrade", true);

        _loadDelay = 0.2f;
        _timer = _loadDelay;
    }

    public void Stop(){}

    public void Update(float delta){
        if (UpdateTimer(delta))
            return;

        DoLoadFunction();

        if (_loadCount <= 10){
            _loadCount++;
            // The frame shown follows _loadCount directly, so it is 1 after LoadZero and rises to
            // 11 after LoadTen.
            _loadscreen.SetFrame(_loadCount);
        }

        // loadCount (no underscore) is set only in LoadTen; after that the popup is updated
        // each frame.
        if(loadCount < 10){
            // This adds to the same _timer that UpdateTimer uses, so frames spent here also count
            // toward the wait before a slowed step.
            _timer += Time.deltaTime;
            
            if(_timer > _loadDelay){
                _timer = 0;
            }else{
                return;
            }
        }

        if(loadCount >= 10)
            LevelPopup.GetInstance().Update();
    }

    public bool UpdateTimer(float delta)
    {
        // Steps at _loadCount 5 through 9 wait until _timer exceeds 0.2; earlier steps and LoadTen
        // run on successive updates.
        if (_loadCount < 10 && _loadCount > 4)
        {

            _timer += delta;
            if (_timer > _loadDelay)
            {
                _timer = 0;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    public void DoLoadFunction(){
        // Once _loadCount reaches 11, this returns at once, so later updates only tick the popup.
        if(_loadCount >= _loadDelegateList.Count)
            return;

        LoadDelegates point = _loadDelegateList[_loadCount];

        if(point != null)
            point();
    }
    
    /************LOAD************/
    private void LoadZero(){
        // Level data is always reloaded here, unlike the level load with _withUpgrade set.
        LevelManager.GetInstance().LoadCurrentLevelData();
        StationManager.GetInstance().SetStretcherList();
        
        if(LevelManager.GetInstance()._levelData._interior)
            Door.GetInstance().SetDoorPoints();
        
        _loadscreen.SetText("LOADING_UPGRADE2");
    }

    private void LoadOne(){
        Door.GetInstance().CloseDoor();

        MainCharacter mainCharacter = new MainCharacter();
        mainCharacter.LoadCharacter();
        Singleton.GetInstance()._mainCharacter = mainCharacter;

        Vector2 mainCharPos = LevelWaypointData.GetInstance().GetMainCharPos();
        // The transform gets the ScreenToWorld result, while _moveEntity._position keeps the
        // unconverted waypoint, so the two hold the same point in different spaces.
        Vector3 mainCharWorldPos = ScreenUtils.ScreenToWorld(mainCharPos);
        Singleton.GetInstance()._mainCharacter._moveEntity.SetPosition(mainCharWorldPos);
        Singleton.GetInstance()._mainCharacter._moveEntity._position = mainCharPos;
        mainCharacter.PrepareForUpgrade();
        mainCharacter.UpdateHitbox();
        mainCharacter.SetVisible(true);
        mainCharacter.ForcePlayAnimation("idle_01", null, true);
        mainCharacter.HidePowerIcon();
        mainCharacter.Update();

        _loadscreen.SetText("LOADING_UPGRADE3");
    }

    private void LoadTwo(){
        AssistantManager.GetInstance().LoadAssistants();
        AssistantManager.GetInstance().SetupUpgrade();

        // Platforms are hidden unless the active profile has a complete butler.
        if (!PlayerDataManager.GetInstance().GetActiveProfile().HasCompleteButler())
        {
            StationManager.GetInstance().HidePlatforms();
        }
    }

    private void LoadThree(){
        UpgradeHud hud = new UpgradeHud();
        UIManager.GetInstance().AddWindow(hud);
        // The HUD starts out showing the profile's current money.
        hud.SetMoney(PlayerDataManager.GetInstance().GetActiveProfile()._money);
    }

    private void LoadFour(){
        UpgradeConfirmWindow confirmWindow = new UpgradeConfirmWindow();
        UIManager.GetInstance().AddWindow(confirmWindow);

        UpgradeHoverWindow hoverWindow = new UpgradeHoverWindow();
        UIManager.GetInstance().AddWindow(hoverWindow);

        ConfirmationWindow confirm = new ConfirmationWindow();
        UIManager.GetInstance().AddWindow(confirm);

        _loadscreen.SetText("LOADING_UPGRADE4");
    }

    private void LoadFive(){
        StationManager.GetInstance().SetupCasketLaunchers();
        StationManager.GetInstance().PrepareStretchersForUpgrade();
        StationManager.GetInstance().SetSpritesForUpgrading();
        // LoadState.Start destroys the upgrade indicators created here when the next level loads.
        StationManager.GetInstance().SetupUpgradeIndicators();
    }

    private void LoadSix(){
        AssistantManager.GetInstance().SetupAssistantSpriters();
    }

    private void LoadSeven(){
        TutorialManager.GetInstance().PrepareTutorial();
    }

    private void LoadEight(){
        AssistantManager.GetInstance().PositionAssistantsUpgrades();
        StationManager.GetInstance().SetPlatformGlow(false);
    }

    private void LoadNine(){
        LevelPopup.GetInstance().SetType(LevelPopupType.UPGRADE_POPUP);
        // The state finishes when this popup ends, not when the step list does.
        LevelPopup.GetInstance()._endPopupEvent = LoadFinished;

        PowerUpManager.GetInstance().LoadPowerUps();
    }

    private void LoadTen(){
        // loadCount is still 0 here, since this step only sets it afterwards.
        _loadscreen.SetFrame(loadCount);
        _loadscreen.SetVisible(false);
        LevelPopup.GetInstance().StartIntro();
        Door.GetInstance().SetDoorSpritesZ(0);
        // From here on, IsFinished returns true and Update ticks the popup every frame.
        loadCount = 10;
    }

    public void Pause(){}

    public void Resume(){}

    public bool IsFinished(){ return loadCount >= 10; }

    public bool MouseDown(float x, float y){return true;}

    public bool MouseUp(float x, float y){ return true; }

    public void MouseMove(float x, float y){}
    public void MouseDown2(float x, float y){}
    public void MouseUp2(float x, float y){}

    /************LOAD************/

    private void LoadFinished(){
        // The callback runs when the upgrade popup ends; without a listener, only an error is
        // logged.
        if (_stateFinishedEvent != null)
            _stateFinishedEvent();
        else
            Debug.LogError("Cannot find Loading state finished event.");
    }
}
