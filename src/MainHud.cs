/*
 * Runs the in-game HUD: a timer arrow that turns with elapsed level time, a score meter that fills
 * towards goal, expert and perfect thresholds, and an optional side-quest panel. Level targets and
 * time come from LevelManager's selected queue data, and the game mode comes from the active
 * profile; relaxed mode hides the arrow and never ends time. Update advances time each frame, and
 * reaching the limit fires _endTimeEvent and marks the shop closed until AddTime reopens it.
 * UpdateScore pulls scores from LevelManager and animates the meter, and FinshedScaling plays each
 * threshold's sound and notification once. Pause and summary transitions go through UIManager and
 * pop the INGAME_HUD input layer.
 */
using UnityEngine;

/// <summary>
/// Hud for in game
/// </summary>
public class MainHud : Window {

    /// <summary>
    /// Base blink cycle for the low-time warning; the second threshold multiplies the current cycle
    /// by _TIME_BLINK_INCREASE, so 0.6 becomes about 0.2.
    /// </summary>
    private const float _TIME_BLINK_SPEED = 0.6f;
    private const float _TIME_BLINK_INCREASE = 0.33f;
    /// <summary>
    /// Arrow rotation at the time limit; SetTime scales the elapsed ratio onto 0 to 90 and caps it
    /// there.
    /// </summary>
    private const float _MAX_ARROW_ANGLE = 90;


	/// <summary>
	/// _timer holds the limit taken from the queue data's _levelTime, and _currentTime counts
	/// Time.deltaTime upward from zero.
	/// </summary>
	private float _timer; // the time limit for the game. 
	private float _currentTime;

	/// <summary>
	/// These defaults stay in use until SyncWithLevelData finds queue data.
	/// </summary>
	private int _goal = 100;
	private int _expert = 200;
	private int _perfect = 300;

	private int _currentScore = 0;
	private int _prevScore = 0;
	/// <summary>
	/// The previous time ratio, kept so SetTime can detect the frame on which a warning threshold
	/// is crossed.
	/// </summary>
	private float _prevRatio = 0f;


    private GMSprite _arrow;
    private GMSprite _meter;
    private GMSprite _relaxedIcon;
    private GMSprite _closedIcon;
    private SpriterAnimatedSprite _sidequestWindow;
    private Blinker _lowTimeBlinker;
	private ScalingBar _meterFill;

	private bool _timeEnded = false;
    public EndTimeEvent _endTimeEvent;

	private GameMode _gameMode = GameMode.NORMAL;


	
	/// <summary>
	/// SyncWithLevelData replaces both with game constants given as percentages and divided by 100.
	/// </summary>
	private float _lowTimeRatio = 0.75f; // Time Ratio in between 0.0f - 1.0f.
	
	private float _lowTimeRatio2 = 0.9f; //Time Ratio in between 0.0f - 1.0f.



    /// <summary>
    /// Remembered so Show can replay the door state when the HUD is shown again; it becomes
    /// closed_doors once the panel is closed.
    /// </summary>
    private string _prevSidequestAnimation = "open_doors";

	/// <summary>
	/// Each flag clears the first time its threshold is reached, so each sound and notification
	/// fires once per HUD instance.
	/// </summary>
	private bool _belowGoal = true;
	private bool _belowExpert = true;
	private bool _belowPerfect = true;
	public bool _gameEnded = false;


    public MainHud()
    {
		
        /* open current xml file and get contents */
		SetupWindow("MainHud");
		GMTween tween = this._gameObject.GetComponent<GMTween>();

		tween.SetupFromAbove(0.3f);
		tween._time = 0.3f;
		
		tween._windowShowEvent = Shown;
		tween._windowHideEvent = Hidden;
		
		_state = WindowState.HIDDEN;
		_uiType = UI_Type.HUD;

		_belowGoal = true;
		_belowExpert = true;
		_belowPerfect  = true;

		_gameEnded = false;
		
		// AssignElements below runs before SyncWithLevelData, so SetMeter first runs on the
		// default targets and zero scores.
		AssignButtonFunctions();
		


		/* assign gosprites */
       	AssignElements();

		/* sync with level_data */
		SyncWithLevelData();
    }


	private GMSprite _sqIcon;
	private GMText _sqText;

	private GameObject _sqObject;



    private void AssignElements()
    {
        _arrow = GetSprite("arrow");
        Assertion.AssertNotNull(_arrow, "hud arrow");
        // This runs before the blinker exists; at ratio 0 no warning threshold is crossed, so the
        // blinker is not touched.
        SetTime(0.0f);
        
        _meter = GetSprite("meterfill");
        // ScalingBar animates the meter fill's scale for SetMeter.
        _meterFill = _meter.gameObject.AddComponent<ScalingBar>();

        _relaxedIcon = GetSprite("relaxed");
        Assertion.AssertNotNull(_relaxedIcon, "relaxed icon");

        _closedIcon = GetSprite("closed");
        _closedIcon.SetVisible(false);

        GMTween tween = _gameObject.GetComponent<GMTween>();
        // Relaxed mode shows the relaxed icon instead of the arrow; whichever one is hidden is
        // also registered with the tween's KeepHidden.
        if (PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.RELAXED)
        {
            _arrow.SetVisible(false);
            tween.KeepHidden(_arrow);
        }
        else
        {
            _relaxedIcon.SetVisible(false);
            tween.KeepHidden(_relaxedIcon);
        }
        SetMeter();
        
        // The low-time blinker starts stopped and hidden, with hard on/off blinking at the base
        // cycle.
        _lowTimeBlinker = GetSprite("timerlow").GetGameObject().AddComponent<Blinker>();
        _lowTimeBlinker.StopBlinker();
        _lowTimeBlinker.HideSprites();
        _lowTimeBlinker._minAlpha = 0.0f;
        _lowTimeBlinker._useFade = false;
        _lowTimeBlinker.SetCycle(_TIME_BLINK_SPEED);
        _lowTimeBlinker._cycleBreak = 0.0f;
    }

	private void SyncWithLevelData()
	{


		if(LevelManager.GetInstance()._selectedQueueData == null)
		{
			return;
		}


		_goal = LevelManager.GetInstance()._selectedQueueData._goalScore;
		_expert = LevelManager.GetInstance()._selectedQueueData._expertScore;
		_perfect = LevelManager.GetInstance()._selectedQueueData._perfectScore;
		_currentTime = 0.0f;
		_timer = LevelManager.GetInstance()._selectedQueueData._levelTime;
		
		_currentScore = 0; 
		_prevScore = 0;

		_timeEnded = false;
		
		_prevRatio = 0.0f;
		
		// Example: a start_red_timer of 75 gives 0.75, so the warning starts once three quarters
		// of the level time has passed.
		_lowTimeRatio = GMDataManager.GetInstance().GetGameConstant("start_red_timer") / 100.0f;
		_lowTimeRatio2 = GMDataManager.GetInstance().GetGameConstant("start_red_timer2") / 100.0f;
		
		_gameMode = PlayerDataManager.GetInstance().GetActiveProfile()._gameMode;
		
        _texts["text_goalvalue"].SetText(_goal.ToString("$#,0"));
        _texts["text_expertvalue"].SetText(_expert.ToString("$#,0"));

        _sprites["sidequestbg"].SetAlpha(0f);
        PositionMeterElements();
	}


    private void PositionMeterElements()
    {
        Transform start = _gameObject.transform.FindChild("start");
        Transform end = _gameObject.transform.FindChild("end");
        // The markers may be nested under rightitems instead; if neither place has them, an error
        // is logged.
        if (start == null || end == null)
        {
            Transform right = _gameObject.transform.FindChild("rightitems");
            if (right != null)
            {
                start = right.gameObject.transform.FindChild("start");
                end = right.gameObject.transform.FindChild("end");
            }
            else
            {
                Debug.LogError("cannot find start and end gameobjects");
            }
        }
        // Goal and expert markers sit at half and three quarters of the span from start to end,
        // matching the meter ratios in GetRatio; their texts are placed 0.05 further right.
        float goal = start.localPosition.x + (0.5f * (end.localPosition.x - start.localPosition.x));
        float expert = start.localPosition.x + (0.75f * (end.localPosition.x - start.localPosition.x));

        GMSprite goalCoin = GetSprite ("coinsgoal");
        Vector3 goalPos = goalCoin.gameObject.transform.localPosition;
        goalPos.x = goal;
        goalCoin.gameObject.transform.localPosition = goalPos;

        GMSprite expertCoin = GetSprite ("coinsexpert");
        Vector3 expertPos = expertCoin.gameObject.transform.localPosition;
        expertPos.x = expert;
        expertCoin.gameObject.transform.localPosition = expertPos;

        Vector3 tgoalPos = _texts["text_goalvalue"].gameObject.transform.localPosition;
        tgoalPos.x = goal + 0.05f;
        _texts["text_goalvalue"].gameObject.transform.localPosition = tgoalPos;

        Vector3 texpertPos = _texts["text_expertvalue"].gameObject.transform.localPosition;
        texpertPos.x = expert + 0.05f;
        _texts["text_expertvalue"].gameObject.transform.localPosition = texpertPos;
    }
    

    public override void Show() {

        base.Show();
		UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER);
		
		if (!Singleton.GetInstance().CheckPause()) // if not paused, ensure black layer is off
		{
			UIManager.GetInstance().HideBlackFade();
		}
		
		// The closed icon reflects whether time has run out, except in relaxed mode, where it
		// stays hidden.
		if (_gameMode != GameMode.RELAXED)
		{
			_closedIcon.SetVisible(_timeEnded);
		}
		else
		{
			_closedIcon.SetVisible(false);
		}
		
        // Replays the last door animation, so a re-shown HUD keeps the side-quest panel open or
        // closed.
        if (_sidequestWindow != null)
        {
            _sidequestWindow.ForcePlay(_prevSidequestAnimation, false);
        }

	}
    
    public override bool MouseUp(float x, float y)
    {
        bool ok = false;
        foreach (string key in _buttons.Keys)
        {
            // Short-circuit: once a button accepts the release, later buttons are not checked.
            ok = ok || _buttons[key].MouseUp(x, y);
        }
        return ok;
    }
    public override bool ClickedButton(KeyCode keycode) {
        if (keycode == KeyCode.Escape) {
            ShowPauseMenu();
            return true;
        }
        return false;
    }
	

	public void Update()
	{

		// Escape is polled here as well as handled through ClickedButton; AllowPause decides
		// whether either path actually pauses.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			ShowPauseMenu ();
		}

		// While _pauseTime is set, neither time nor the side-quest animation advances.
		if (_pauseTime) {
			return;
		}
        if (_sidequestWindow != null)
        {
            _sidequestWindow.Update();
        }
		/* update time */
		_currentTime += Time.deltaTime;

		/* update progress */
		SetTime(_currentTime / _timer);

		// _timeEnded stops this block from repeating, and the handler is cleared after it fires.
		// After AddTime reopens the shop, a later expiry only calls a handler that has been
		// assigned again.
		if (_gameMode != GameMode.RELAXED && _currentTime >= _timer && !_timeEnded)
        {
            if (_endTimeEvent != null)
            {
                _endTimeEvent();
                _endTimeEvent = null;
            }

			AppManager.GetInstance().PlaySFX("closedshop", false);
            _closedIcon.SetVisible(true);
			_lowTimeBlinker.StopBlinkerWithAlpha(1.0f);
			_timeEnded = true;

		}
	}


	public bool IsOpen()
	{
		return !_timeEnded;
	}


	private bool AllowPause()
	{
		bool canPause = true;
		// Pausing is refused on the frame Escape is released while the summary is entering or
		// showing, and at any time once _gameEnded is set.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			FunerariaSummary sum = (FunerariaSummary)UIManager.GetInstance().GetWindow(UI_Type.FUNERARIA_SUMMARY);
			if (sum != null)
			{
				if (sum._state == WindowState.ENTERING || 
					sum._state == WindowState.NORMAL){
					canPause = false;
				}
			}
		}
		
		
		
		return (canPause && !_gameEnded);
	}

    public void Shown()
    {

        /* never grab layer on show for huds because of the overhead */
        InputManager.GetInstance().PushLayer(eInputLayers.INGAME_HUD, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        RefreshButtonHitboxes();


    }

    public void Hidden()
    {
        _state = WindowState.HIDDEN;
    }

	/* when we add time, change the position, ratio */
	public void AddTime(float seconds)
	{
		// Added seconds are taken off the elapsed time, floored at zero, rather than added to the
		// limit. Example: limit 60 and elapsed 58 with AddTime(10) give 48 and ratio 0.8; the shop
		// reopens and the closed icon hides.
		_currentTime -= seconds;
		if (_currentTime < 0.0f)
		{
			_currentTime = 0.0f;
		}
		/* update progress */
		SetTime(_currentTime / _timer);
		_timeEnded = false;
        _closedIcon.SetVisible(false);
	}




	private void SetTime(float ratio) {

		if (_gameMode != GameMode.RELAXED)
		{
			// Example: half the time gone gives 45 degrees, and past the limit the arrow stays at
			// 90.
			float angle = ratio * _MAX_ARROW_ANGLE;
			
			if (angle > _MAX_ARROW_ANGLE)
			{
				angle = _MAX_ARROW_ANGLE;
			}
			_arrow.SetRotation(angle);
			
			
			// Thresholds fire only on the frame they are crossed: the first starts the blinker and
			// the second speeds it up. If one frame crosses both, only the first fires, and
			// dropping back below a threshold through AddTime lets it fire again.
			if (_prevRatio < _lowTimeRatio && ratio >= _lowTimeRatio)
			{
				_lowTimeBlinker.StartBlinker(0f);
				AppManager.GetInstance().PlaySFX("timer_warn", false);
			}
			else if (_prevRatio < _lowTimeRatio2 && ratio >= _lowTimeRatio2)
			{
                _lowTimeBlinker.SetCycle(_lowTimeBlinker._cycle * _TIME_BLINK_INCREASE);
				AppManager.GetInstance().PlaySFX("timer_warn", false);
			}
		}
		
		_prevRatio = ratio;
	}

    private void SetMeter()
    {
		
		float ratio = GetRatio(_currentScore);
		// The meter is capped at full, and if the previous score had already filled it, no
		// animation starts.
		if (ratio > 1f)
		{
			ratio = 1f;
		}
        float prev = GetRatio(_prevScore);
        if (prev >= 1f)
        {
			return;
        }
        _meterFill.StartScale(prev, ratio, 0.25f);
        _meterFill._endScalingEvent = FinshedScaling;
    }

	/// <summary>
	/// Maps scores piecewise so that goal sits at 0.5, expert at 0.75 and perfect at 1. Example
	/// with 100/200/300: 50 gives 0.25, 150 gives 0.625 and 250 gives 0.875; scores above perfect
	/// exceed 1 and are capped by SetMeter.
	/// </summary>
	private float GetRatio(int score)
	{
		if (score <= _goal)
		{
			return 0.5f * ((float)score / _goal);			
		}
		else if (score <= _expert)
		{
			return 0.5f + 0.25f * ((float)(score - _goal) / (_expert - _goal));
		}
		else // score > expert
		{
			return 0.75f + 0.25f * ((float)(score - _expert) / (_perfect - _expert));
		}
	}

	public void UpdateScore()
	{
		// The previous score is the meter's starting point and the total score is its target.
		_prevScore = LevelManager.GetInstance()._prevScore;
		_currentScore = LevelManager.GetInstance()._totalScore;
        
        string formatted = _currentScore.ToString("$#,0");
    
        _texts ["text_scorevalue"].SetText (formatted);
        SetMeter();
	}

    public void FinshedScaling()
    {

        // Checked after the meter animation ends; a score that jumps past several thresholds at
        // once triggers each of them, in the order perfect, expert, goal.
        if (_belowPerfect && _currentScore >= _perfect)
        {

            AppManager.GetInstance().PlaySFX("reach_perfect", false);

            _belowPerfect = false;

        }
        if (_belowExpert && _currentScore >= _expert)
        {
            _belowExpert = false;
            AppManager.GetInstance().PlaySFX("reach_expert", false);

            NotificationManager.GetInstance().ShowExpertNotification();

        }
        if (_belowGoal && _currentScore >= _goal)
        {
            _belowGoal = false;
            AppManager.GetInstance().PlaySFX("reach_goal", false);

            NotificationManager.GetInstance().ShowGoalNotification();

        }
    }

    
    public override void AssignButtonFunctions()
    {
        _buttons["button_pause"]._buttonPressedEvent = ShowPauseMenu;
    }


	public void ShowPauseMenu()
	{
		if (!AllowPause())
		{
			return;
		}
		// Only when HideThenShow succeeds is the HUD layer popped, the game paused and the fade
		// shown on the upper black layer.
		bool result = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.PAUSE_MENU);
		if (result)
		{
			InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
			Singleton.GetInstance().GlobalPause();
			UIManager.GetInstance().ShowBlackFade();
			UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER2);
		}
	}

    public void ShowSummary()
    { 	
    	bool result = false;
    	// If the HUD is already hidden the summary is shown directly; otherwise the HUD and the
    	// summary are swapped. On success the HUD input layer is popped.
    	if (_state == WindowState.HIDDEN)
    	{
    		FunerariaSummary s = (FunerariaSummary)UIManager.GetInstance().GetWindow(UI_Type.FUNERARIA_SUMMARY);
    		s.Show();
    		result = true;
    	}
		else{
   		    result = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.FUNERARIA_SUMMARY);
   		}
    	if (result)
    	{

        	InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
    	}

    }

	public GameObject GetSideQuestIcon()
	{
		if (_sqIcon != null)
		{
			return _sqIcon.GetGameObject();
		}
		
		return null;
	}

	public void SetupSideQuest(SideQuestData data)
    {

		// Side quests without an icon get no panel.
		if (!data.HasData("icon"))
        {
			return;
        }

		// The side-quest prefab is created once under the side-quest background, slightly in front
		// of it, and later calls only refresh the icon and text. Example: an object_count of 5
		// shows 0 / 5.
		if (_sqObject == null)
		{
			GMSprite sqbg = _sprites["sidequestbg"];
						
			_sqObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/SideQuestHud"));
			_sqObject.transform.parent = sqbg.GetGameObject().transform;
			_sqObject.transform.localPosition = new Vector3(0f, 0f, -0.2f);
			sqbg.SetAlpha(0f);
		}
		
		Transform sqIcon = _sqObject.transform.FindChild("icon");
		Transform sqText = _sqObject.transform.FindChild("text");
		
		_sqIcon = sqIcon.gameObject.GetComponent<GMSprite>();
		_sqText = sqText.gameObject.GetComponent<GMText>();
		
		string iconfilename = data.GetData("icon");
		_sqIcon.SwitchSprite(iconfilename);
		
		SetSideQuestText("0 / " + data.GetDataInt("object_count"));

    }

    public void SetCloseWindow(float timeDelay)
    {
        if (_sidequestWindow == null)
        {
            return;
        }
        // An existing ScheduledEvent on the panel is reused, so a new call retimes it;
        // CloseSidequestWindow runs after timeDelay.
        ScheduledEvent s = _sidequestWindow._gameObject.GetComponent<ScheduledEvent>();
        if (s == null) {
            s = _sidequestWindow._gameObject.AddComponent<ScheduledEvent>();
        }
        s._time = timeDelay;
        s._event = CloseSidequestWindow;
        s.StartTimer();
    }

    /// <summary>
    /// Closing the sidequest UI window.
    /// </summary>
    public void CloseSidequestWindow()
    {
        if (_sidequestWindow == null)
        {
            return;
        }

        _sidequestWindow.ForcePlay("closing_doors", false);
        // Records closed_doors rather than closing_doors, so a re-shown HUD jumps straight to the
        // closed state.
        _prevSidequestAnimation = "closed_doors";
    }

    public void PrepareSidequestWindow()
    {
        // The panel is created once, placed 0.1 below the side-quest background, opened and
        // stepped once right away.
        if (_sidequestWindow != null)
        {
            return;
        }
        Transform sqbg = _gameObject.transform.FindChild("leftitems");
        Transform bgsq = sqbg.FindChild("sidequestbg");
        Assertion.AssertNotNull(bgsq, "sidequestbg xform");

        _sidequestWindow = new SpriterAnimatedSprite("sidequest_window");
        _sidequestWindow._gameObject.transform.parent = _gameObject.transform;
        Vector3 pos = bgsq.transform.localPosition;
        pos.y -= 0.1f;
        pos.z -= 0.5f; //begind the background image but in front of everything else
        _sidequestWindow._gameObject.transform.localPosition = pos;
        _sidequestWindow.ForcePlay("open_doors", false);
        _prevSidequestAnimation = "open_doors";
        _sidequestWindow.Update();
    }

    public void SetSideQuestText(string text)
    {
        if (_sqText != null)
        {
            _sqText.SetText(text);
        }
    }
    

	public override void Destroy()
	{
        // Clears the references and _gameEnded before destroying the object.
        _sidequestWindow = null;
		_gameEnded = false;
        _arrow = null;
		_meter = null;
		_meterFill = null;
		GameObject.Destroy(_gameObject);
	}


    public delegate void EndTimeEvent();
}
