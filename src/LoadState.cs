/*
 * Loads a level in steps spread across frames. Start queues eleven load delegates, and each Update
 * runs the one at _loadCount, then advances the counter and the loading-screen frame. When the
 * counter reaches 11, Update hides the screen and raises _stateFinishedEvent. LoadTwo starts a
 * sub-loop that creates one zombie per frame, after which the sequence resumes at LoadFive. Steps
 * 5 to 9 are slowed by a short timer. On weak devices, unused assets are unloaded between steps
 * whenever _allowCleaning is set. With _withUpgrade set, the level data, main character and casket
 * launchers are not rebuilt, so they must already exist.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadState : GameState{
    public delegate void StateFinishedEvent();
    public Loading _loadScreen;
    public StateFinishedEvent _stateFinishedEvent;
    delegate void LoadDelegates();
    /// <summary>
    /// The delegates run in list order, and each step's index is the _loadCount value at which it
    /// runs.
    /// </summary>
    List<LoadDelegates> _loadDelegateList;

    int _loadCount;
    bool _withUpgrade;
    int _numQueueCount;

    float _timer;
    float _loadDelay = 0.1f;
    bool _loadingZombies;
    bool _allowCleaning;
    int _loadFrameCounter;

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

        _loadScreen.SetVisible(true);
        _loadScreen.SetFrame(1);
        _loadScreen.SetText("LOADING1");

        // _withUpgrade is read once per Start and decides which steps rebuild level state.
        _withUpgrade = LevelManager.GetInstance()._allowUpgradeScene;

        AppManager.GetInstance().StopAllSounds();
        AppManager.GetInstance().PlayBGM("town" + LevelManager.GetInstance()._townID, true);

        StationManager.GetInstance().DestroyUpgradeIndicators();
        AssistantManager.GetInstance().DestroyUpgradeAssets();

        if(Singleton.GetInstance()._mainCharacter != null)
            Singleton.GetInstance()._mainCharacter.DestroyUpgradeAssets();

        _loadDelay = 0.1f;
        // Starting _timer at _loadDelay lets the first slowed step run without waiting.
        _timer = _loadDelay;
    }

    public void Stop(){}

    public void Update(float delta){
        if (UpdateTimer(delta))
            return;

        // While zombies are loading, _loadCount stays where it is and no step delegate runs.
        if (_loadingZombies){
            LoadZombies();
            UpdateLoadFrame();
            return;
        }

        DoLoadFunction();

        // Example: LoadTen runs at _loadCount 10, the counter becomes 11, and the check below
        // hides the screen and finishes in the same frame.
        if (_loadCount <= 10)
        {
            _loadCount++;
            UpdateLoadFrame();
        }

        if (_loadCount == 11) {
            _loadScreen.SetVisible(false);
            LoadFinished();
        }
    }

    public void DoLoadFunction(){
        // After LoadFinished clears the list, this returns at once.
        if(_loadCount >= _loadDelegateList.Count)
            return;

        LoadDelegates point = _loadDelegateList[_loadCount];

        if(point != null){
            point();
            CleanAssets();
        }
    }

    private void CleanAssets()
    {
        // Unloading and a generation-0 collection happen only on weak devices, and only when the
        // last step or zombie batch set _allowCleaning.
        if (GlobalVariables.IS_WEAK_DEVICE && _allowCleaning)
        {
            Resources.UnloadUnusedAssets();
            GC.Collect(0);
        }
    }

    private void UpdateLoadFrame()
    {
        // The frame counter advances on every step and every zombie frame, so the loading-screen
        // frame keeps moving during the zombie sub-loop.
        _loadFrameCounter++;
        _loadScreen.SetFrame(_loadFrameCounter);
    }

    public bool UpdateTimer(float delta){
        // Only steps at _loadCount 5 through 9 wait. Example: after a reset with delta at 0.033
        // and _loadDelay at 0.1, the sums 0.033, 0.066 and 0.099 return true, and the fourth frame
        // passes at 0.132 and resets _timer to 0.
        if(_loadCount < 10 && _loadCount > 4){

            _timer += delta;
            if(_timer > _loadDelay){
                _timer = 0;
            }else{
                return true;
            }
        }


        return false;
    }

    public void Pause(){}

    public void Resume(){}

    /// <summary>
    /// This reports true from _loadCount 10, one Update before LoadFinished fires at 11.
    /// </summary>
    public bool IsFinished(){ return _loadCount >= 10; }

    public bool MouseDown(float x, float y){ return true; }

    public bool MouseUp(float x, float y){ return true; }

    public void MouseMove(float x, float y){}

    public void MouseDown2(float x, float y){}

    public void MouseUp2(float x, float y){}

    /************LOAD************/

    private void LoadZero(){
        // These calls are skipped when _withUpgrade is set. UIManager is cleared in either case,
        // so LoadFive adds its windows after the clear.
        if(!_withUpgrade){
            LevelManager.GetInstance().LoadCurrentLevelData();
            StationManager.GetInstance().SetStretcherList();

            StationManager.GetInstance().SetUpgradesFirstLevel();

            if(LevelManager.GetInstance()._levelData._interior)
                Door.GetInstance().SetDoorPoints();

            PowerUpManager.GetInstance().LoadPowerUps();
        }
        UIManager.GetInstance().Clear();
    }

    private void LoadOne()
    {
        if (!_withUpgrade)
        {
            // When _withUpgrade is set, no character is created here, so Singleton must already
            // hold one for HidePowerIcon below.
            MainCharacter mainCharacter = new MainCharacter();
            mainCharacter.LoadCharacter();
            Singleton.GetInstance()._mainCharacter = mainCharacter;
        }
        Singleton.GetInstance()._mainCharacter.HidePowerIcon();
        // From this step on, each step may trigger asset cleaning on weak devices.
        _allowCleaning = true;
        _loadScreen.SetText("LOADING2");
    }

    private void LoadTwo()
    {
        ZombieManager.GetInstance().Initialize();

        // This needs _selectedQueueData to be set by the level load; its queue length is the
        // zombie total that LoadZombies works toward.
        _numQueueCount = LevelManager.GetInstance()._selectedQueueData._zombieQueue.Count;
        ZombieManager.GetInstance().LoadSeveralZombies(1);
        // Update now calls LoadZombies each frame instead of the step delegates, until all zombies
        // exist.
        _loadingZombies = true;
        _loadScreen.SetText("LOADING3");
    }

    private void LoadThree(){
        // This uses integer arithmetic, so 10 queued zombies give 2 * 10 / 3 = 6.
        ZombieManager.GetInstance().LoadSeveralZombies(2 * _numQueueCount / 3);
    }

    private void LoadFour(){
        ZombieManager.GetInstance().LoadSeveralZombies(_numQueueCount);
    }

    private void LoadZombies(){
        // Each call passes one more than the current zombie count, so loading grows by one per
        // frame. Example: with 1 loaded and 4 queued, successive calls pass 2, 3 and 4.
        int numZombiesLoaded = ZombieManager.GetInstance().CountZombies();
        if (numZombiesLoaded < _numQueueCount)
            ZombieManager.GetInstance().LoadSeveralZombies(numZombiesLoaded + 1);

        numZombiesLoaded = ZombieManager.GetInstance().CountZombies();
        _loadingZombies = numZombiesLoaded < _numQueueCount;
        // Cleaning is allowed only when the zombie count is a multiple of three, such as 3, 6 or
        // 9.
        _allowCleaning = numZombiesLoaded % 3 == 0;
        if (!_loadingZombies)
        {
            _allowCleaning = true;
            // Setting the counter to 5 resumes the list at LoadFive, and cleaning is forced on for
            // this final batch.
            _loadCount = 5;
        }
        CleanAssets();
    }
    private void LoadFive(){
        MainHud hud = new MainHud();
        // These windows must be added before PrepareTutorial in LoadNine, which casts the HUD
        // window to MainHud.
        UIManager.GetInstance().AddWindow(hud);

        PauseWindow pause = new PauseWindow(false);
        UIManager.GetInstance().AddWindow(pause);

        OptionsWindow options = new OptionsWindow();
        UIManager.GetInstance().AddWindow(options);

        ConfirmationWindow confirm = new ConfirmationWindow();
        UIManager.GetInstance().AddWindow(confirm);
        
        UIManager.GetInstance().UpdateScoreDisplay();
        
        FunerariaSummary summaryWindow = new FunerariaSummary();
        UIManager.GetInstance().AddWindow(summaryWindow);

        NoMessWindow noMessWindow = new NoMessWindow();
        UIManager.GetInstance().AddWindow(noMessWindow);

         _loadScreen.SetText("LOADING4");
    }

    private void LoadSix(){
        if(!_withUpgrade)
            StationManager.GetInstance().SetupCasketLaunchers();

        AssistantManager.GetInstance().PositionAssistantsIngame();
        AssistantManager.GetInstance().SetupBodyPart();
        StationManager.GetInstance().SetupUpgradeStats();
        StationManager.GetInstance().SetupStationTimers();
        StationManager.GetInstance().SetupCasketTexts();

        // This needs the main character created in LoadOne or already present.
        Singleton.GetInstance()._mainCharacter.SetupTimer();

        _allowCleaning = true;
        _loadScreen.SetText("LOADING5");
    }

    private void LoadSeven(){
        MicrogameManager.GetInstance().LoadMicrogames();
    }

    private void LoadEight(){
        StationManager.GetInstance().SyncTimerColorWithUpgradeLevel();
        StationManager.GetInstance().SetTutorialVariables();

        ZombieManager.GetInstance().CreatePowerupTimer();
        NotificationManager.GetInstance().CreateNotifications();

        _allowCleaning = true;
        _loadScreen.SetText("LOADING6");
    }

    private void LoadNine(){
        StationManager.GetInstance().PrepareStretchersForGame();
        StationManager.GetInstance().SetSpritesForIngame();

        ZombieManager.GetInstance().CreatePowerUps();

        PrepareTutorial();

        SideQuestManager.GetInstance().Prepare();
        
        // The NEW_ZOMBIE window is added only when EntranceState will ask for it, using the same
        // new-zombie and VIP checks.
        bool doShowNewZombie = ZombieManager.GetInstance().GetNewZombie() != -1;
        bool showVIPwindow = SideQuestManager.GetInstance().HasVIP();
        if (doShowNewZombie || showVIPwindow)
        {
            NewZombieWindow newZombWindow = new NewZombieWindow();
            UIManager.GetInstance().AddWindow(newZombWindow);
        }
        
        PowerUpManager.GetInstance().LoadPowerupWindows();

        _loadScreen.SetText("LOADING7");
    }

    private void LoadTen(){
        Resources.UnloadUnusedAssets();
        GC.Collect(0);
        // EntranceState later starts this popup's intro.
        LevelPopup.GetInstance().SetType(LevelPopupType.START_POPUP);
    }

    public void PrepareTutorial(){
        //enable tutorials in level.
        TutorialManager.GetInstance().PrepareTutorial();
        
        if(TutorialManager.GetInstance()._hasTutorial){
            // Town 1 is handled separately. At level index 0, patience and HUD time are frozen
            // when first-level tutorials exist; at index 1, tutorial zombie stations are switched
            // on.
            if(LevelManager.GetInstance()._townID == 1){
                if(LevelManager.GetInstance()._levelIndex == 0){
                    if(TutorialManager.GetInstance().HasFirstLevelTutorials()){
                        ZombieManager.GetInstance().DisablePatienceDecrement();
                        // This cast relies on LoadFive having added the MainHud.
                        MainHud hud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
                        hud._pauseTime = true;
                    }
                }else if(LevelManager.GetInstance()._levelIndex == 1){
                    ZombieManager.GetInstance()._tutorialZombieStations = true;
                }
            }

            PrepareMysteryCrateTutorial();
            PrepareInfectionTutorial();
            PrepareAssistantTutorial();
        }

        // Platforms are hidden whether or not the level has tutorials.
        StationManager.GetInstance().HidePlatforms();
    }

    //check mystery crate
    private void PrepareMysteryCrateTutorial(){
        bool mysteryTutorialFinished = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(22) == 1;

        if (!mysteryTutorialFinished){
            // The level index is zero-based, so this matches any town after the first, or the
            // third level onward in town 1. Town 1 at level index 1 does not qualify.
            if(LevelManager.GetInstance()._townID > 1 || LevelManager.GetInstance()._levelIndex >= 2){
                ZombieManager.GetInstance().SetCreateTutorials(true);
            }
        }
    }

    //prepare the level to have the infection tutorial
    private void PrepareInfectionTutorial(){
        if (!TutorialManager.GetInstance().IsTutorialFinished(23)){
			// Only towns after the second switch on the infection tutorial.
			if (LevelManager.GetInstance()._townID > 2) {
                Singleton.GetInstance()._mainCharacter._infectionTutorial = true;
            }
        }
    }

    //check if you need the assistant tutorial
    private void PrepareAssistantTutorial(){
        if (!TutorialManager.GetInstance().IsTutorialFinished(24)){
            // The flag follows whether the assistants have body parts, and it is left unchanged
            // once tutorial 24 is finished.
            AssistantManager.GetInstance()._butlerPartTutorial = AssistantManager.GetInstance().HasBodyParts();
        }
    }
    /************LOAD************/

    private void LoadFinished(){
        // Clearing the list makes any later DoLoadFunction call return at once.
        _loadDelegateList.Clear();

        if (_stateFinishedEvent != null)
            _stateFinishedEvent();
        else
            Debug.LogError("Cannot find Loading state finished event.");
    }
}
