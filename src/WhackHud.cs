/*
 * Runs the in-game HUD for the whack minigame. Update, called from outside each frame, advances
 * elapsed time, turns the clock arrow from 0 to 90 degrees and fires the morning fade, the rooster
 * sound and the low-time warnings as their marks are crossed. It raises _endTimeEvent once time is
 * up. The constructor runs AssignElements before SyncWithLevelData, so the sprites and blinker
 * exist before level timings load. It also shows the score and escaped-zombie icons;
 * ShowWhackPatternHud switches the escape display off for good on this instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WhackHud : Window
{
    public delegate void EndTimeEvent();
    public EndTimeEvent _endTimeEvent;

    /// <summary>
    /// Replaced in AssignElements by the "whack_escapelimit" graveyard constant.
    /// </summary>
    private int _escapeLimit = 3;
    /// <summary>
    /// Number of "zombie" slots scanned in the prefab.
    /// </summary>
    private const int _ZOMBIE_LIMIT = 3;
    private const float _TIME_BLINK_SPEED = 0.6f;
    /// <summary>
    /// Multiplier for the blink cycle at the second threshold: 0.6 × 0.33 ≈ 0.198 seconds.
    /// </summary>
    private const float _TIME_BLINK_INCREASE = 0.33f;
    private const float _MAX_ARROW_ANGLE = 90.0f;

    /// <summary>
    /// Total level length in seconds; _currentTime counts elapsed seconds against it.
    /// </summary>
    private float _timer;
    private float _currentTime;
    /// <summary>
    /// These defaults stay if SyncWithLevelData finds no selected queue data.
    /// </summary>
    private float _triggerMorningTime = 60.0f;
    private float _triggerRoosterTime = 60.0f;
    private int _currentScore;
    private int _escapedZombies;
    /// <summary>
    /// Ratio from the previous SetTime call, used so each threshold fires only on the frame it is
    /// crossed.
    /// </summary>
    private float _prevRatio;
    /// <summary>
    /// Defaults, replaced by the percent constants in SyncWithLevelData.
    /// </summary>
    private float _lowTimeRatio = 0.75f;
    private float _lowTimeRatio2 = 0.9f;
    private Blinker _lowTimeBlinker;

    private GMSprite _arrow;
    private List<GMSprite> _zombieIcons;

    //The showing of escaped zombies can be disabled for certain minigames (i.e. Whack Pattern)
    private bool _showEscaped = true;

    public WhackHud() : base()
    {
        SetupWindow("WhackHud");

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(0.3f);
        tween._time = 0.3f;
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.HUD;
        _showEscaped = true;

        AssignButtonFunctions();
        AssignElements();
        SyncWithLevelData();
    }

    private void AssignElements()
    {
        _arrow = GetSprite("arrow");
        Assertion.AssertNotNull(_arrow, "hud arrow");
        // Safe before the blinker exists below: ratio 0 with _prevRatio 0 crosses neither
        // threshold, so the blinker is not touched.
        SetTime(0.0f);

        _zombieIcons = new List<GMSprite>();

        _escapeLimit = GMDataManager.GetInstance().GetGraveyardConstant("whack_escapelimit");

        //Zombie display elements
        for (int i = 1; i <= _ZOMBIE_LIMIT; i++)
        {
            // SetEscapedZombies maps list index i to key "zombie"+(i+1), so the keys must run from
            // zombie1 with no gaps. Each one also needs a child "icon"+i carrying a GMSprite.
            if (_sprites.ContainsKey("zombie" + i))
            {
                GMSprite temp = _sprites["zombie" + i];

                Transform temp2 = temp.gameObject.transform.FindChild("icon" + i);
                GMSprite temp3 = temp2.gameObject.GetComponent<GMSprite>();

                _zombieIcons.Add(temp3);
            }
        }

        // The low-time blinker starts stopped and hidden, blinks hard on and off with no fade, and
        // waits for SetTime to start it.
        _lowTimeBlinker = GetSprite("timerlow").GetGameObject().AddComponent<Blinker>();
        _lowTimeBlinker.StopBlinker();
        _lowTimeBlinker.HideSprites();
        _lowTimeBlinker._minAlpha = 0.0f;
        _lowTimeBlinker._useFade = false;
        //A bit hardcoded but fine just cause this will probably only have one user.
        _lowTimeBlinker.SetCycle(_TIME_BLINK_SPEED);
        _lowTimeBlinker._cycleBreak = 0.0f;

        SetEscapedZombies(0);
    }

    private void SyncWithLevelData()
    {
        if (LevelManager.GetInstance()._selectedQueueData == null)
        {
            return;
        }
        _currentTime = 0.0f;
        _timer = LevelManager.GetInstance()._selectedQueueData._levelTime; //Time limit to last a day
        // The marks are elapsed times, e.g. a 180-second level with time_till_morning 30 fades to
        // morning at 150 seconds.
        _triggerMorningTime = _timer - GMDataManager.GetInstance().GetGraveyardConstant("time_till_morning");
        _triggerRoosterTime = _timer - GMDataManager.GetInstance().GetGraveyardConstant("time_to_crow");
        _currentScore = 0;
        _prevRatio = 0.0f;

        // The constants are percentages, e.g. 75 becomes 0.75 of the level time.
        _lowTimeRatio = GMDataManager.GetInstance().GetGameConstant("start_red_timer") / 100.0f;
        _lowTimeRatio2 = GMDataManager.GetInstance().GetGameConstant("start_red_timer2") / 100.0f;
    }

    //--------Independent functions directly part of this class-------------

    public override void AssignButtonFunctions()
    {
        _buttons["button_pause"]._buttonPressedEvent = new Button.ButtonPressEvent(ShowPauseMenu);
    }

    public override bool ClickedButton(KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            ShowPauseMenu();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the pause steps only if the HUD-to-pause switch succeeded: pops the HUD layer, pauses
    /// globally and shows the fade on the second black layer.
    /// </summary>
    public void ShowPauseMenu()
    {
        bool success = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.PAUSE_MENU);
        if (success)
        {
            InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
            Singleton.GetInstance().GlobalPause();
            UIManager.GetInstance().ShowBlackFade();
            UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER2);
        }
    }

    /// <summary>
    /// Only the HUD input layer is removed; the summary window handles the rest.
    /// </summary>
    public void ShowSummary()
    {
        bool success = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.GRAVE_SUMMARY);
        if (success)
        {
            InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
        }
    }

    /// <summary>
    /// After the slide-in, input is registered and the fade goes back to the first black layer and
    /// hides, undoing what ShowPauseMenu set.
    /// </summary>
    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.INGAME_HUD, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        RefreshButtonHitboxes();

        UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER);
        UIManager.GetInstance().HideBlackFade();
    }

    public override void Show()
    {
        base.Show();
        // Reapplies the escape icons, which the base tween show may otherwise leave in the
        // prefab's state.
        SetEscapedZombies(_escapedZombies);
    }

    /// <summary>
    /// SetEscapedZombies(0) runs while _showEscaped is still true, before the flag is cleared at
    /// the end. The zombie frames and icons are then hidden and marked in the tween to stay hidden,
    /// and the meter background is hidden if present.
    /// </summary>
    public void ShowWhackPatternHud()
    {
        base.Show();

        //Update the number of icons shown
        SetEscapedZombies(0);

        if (_sprites.ContainsKey("meterbg"))
        {
            _sprites["meterbg"].SetAlpha(0.0f);
            _sprites["meterbg"].SetVisible(false);
        }

        //additional tweaks to hide sprites that should never be showing for WhackPattern
        GMTween tween = _gameObject.GetComponent<GMTween>();
        for (int i = 0; i < _zombieIcons.Count; i++)
        {
            var key = "zombie" + (i + 1).ToString();
            _sprites[key].SetVisible(false);
            _zombieIcons[i].SetVisible(false);
            tween.KeepHidden(_sprites[key]);
            tween.KeepHidden(_zombieIcons[i]);
        }
        _showEscaped = false;
    }

    //------Update-----------------
    public void Update()
    {
        // Escape is polled here even while paused, in addition to ClickedButton.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ShowPauseMenu();
        }

        // _pauseTime freezes the clock, the arrow and every trigger.
        if (_pauseTime)
        {
            return;
        }

        // The previous time lets each mark fire exactly once, e.g. a mark at 150 fires on the
        // frame going from 149.98 to 150.01 only.
        float prevTime = _currentTime;

        _currentTime += Time.deltaTime;

        SetTime(_currentTime / _timer);

        if (prevTime < _triggerMorningTime && _currentTime >= _triggerMorningTime)
        {
            InteriorBackground.GetInstance().StartMorningFade();
        }

        if (prevTime < _triggerRoosterTime && _currentTime >= _triggerRoosterTime)
        {
            AppManager.GetInstance().PlaySFX("rooster", false);
        }

        // This stays true on every later unpaused frame, so the event is raised on each such
        // Update after time runs out.
        if (_currentTime >= _timer && _endTimeEvent != null)
        {
            _endTimeEvent();
        }
    }

    /// <summary>
    /// Clamped at zero, e.g. 180 total and 182.5 elapsed gives 0.
    /// </summary>
    public float GetTimeLeft()
    {
        float temp = _timer - _currentTime;
        if (temp < 0.0f)
        {
            temp = 0.0f;
        }

        return temp;
    }

    //Sets the time to a 0 - 1 ratio
    private void SetTime(float ratio)
    {
        //Rotate the arrow here!
        float angle = ratio * _MAX_ARROW_ANGLE;
        // The ratio passes 1 after time runs out; the angle is capped at 90.
        if (angle > _MAX_ARROW_ANGLE)
        {
            angle = _MAX_ARROW_ANGLE;
        }

        _arrow.SetRotation(angle);

        //This gets called every update frame. DO NOT CALL ANYTHING EXPENSIVE UNLESS NECESSARY
        if (_prevRatio < _lowTimeRatio && ratio >= _lowTimeRatio)
        {
            // Because of the else, if one frame crosses both thresholds only the first fires.
            _lowTimeBlinker.StartBlinker(0.0f);
            AppManager.GetInstance().PlaySFX("timer_warn", false);
        }
        else if (_prevRatio < _lowTimeRatio2 && ratio >= _lowTimeRatio2)
        {
            // Speeds up the running blink, e.g. a 0.6-second cycle becomes about 0.198.
            _lowTimeBlinker.SetCycle(_lowTimeBlinker._cycle * _TIME_BLINK_INCREASE);
            AppManager.GetInstance().PlaySFX("timer_warn", false);
        }

        _prevRatio = ratio;
    }

    public void UpdateScore()
    {
        // The score comes from LevelManager's running total; it is shown with the same "$#,0"
        // format as cash.
        _currentScore = LevelManager.GetInstance()._totalScore;
        string tempString = _currentScore.ToString("$#,0");
        _texts["text_scorevalue"].SetText(tempString);
    }

    //Display the amount of zombies that have escaped
    public void SetEscapedZombies(int escaped)
    {
        //will only not show if ShowWhackPatternHud() has been called
        if (!_showEscaped)
        {
            // Returning here also leaves _escapedZombies unchanged.
            return;
        }
        _escapedZombies = escaped;
        for (int i = 0; i < _zombieIcons.Count; i++)
        {
            var key = "zombie" + (i + 1).ToString();

            // E.g. with a limit of 2 and 1 escaped, frames zombie1 and zombie2 show, zombie3 is
            // hidden, and only the first icon is lit.
            _sprites[key].SetVisible(i < _escapeLimit);
            _zombieIcons[i].SetVisible(i < _escapedZombies && i < _escapeLimit);
        }
    }

    public override void Destroy()
    {
        _arrow = null;
        UnityEngine.Object.Destroy(_gameObject);
    }
}
