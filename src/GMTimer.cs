/*
 * Runs a segmented countdown made of eight child sprites ("part1" to "part8") that appear one by
 * one as time passes. A caller drives it by calling UpdateTimer each frame. StartWithTime or
 * StartWithSpeedBoost arm it, and _timeFinishedEvent fires once _currentTime passes _timeDuration.
 * A speed-boost window makes the whole timer pulse in scale through a ControlledCycler. During
 * that window HitTest reports taps on the enlarged "bg" hit box, and a caller can then call
 * ApplySpeedBoost to raise _speedMultiplier. SetupSpeedBoost must run before StartWithTime,
 * PlayRayAnimation or StopSpeedBoost, since those use the speed-boost sprite without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
public class GMTimer : MonoBehaviour
{
    public List<GMSprite> _timerSprites;
    public GMSprite _mainSprite;
    private float _currentTime = 2.0f;
    public float _timeDuration;
    private float _divisionTime = 0.25f;
    private bool _hideWhenFinished = true;
    public TimeEndEvent _timeFinishedEvent = null;
    private ControlledCycler _cycler;
    private SpriterAnimatedSprite _timerSpeedBoost;
    private bool _play;
    private bool _allowAlpha;
    private float _speedEffect = 0.5f;
    private float _speedMultiplier = 1f;
    private int _lastAdjusted;
    private bool _tutorialPause;
    private bool _withSpeedBoost;
    private float _pauseDelay;

    public delegate void TimeEndEvent();

    private void Awake()
    {
        //Find sprites
        if (_timerSprites == null)
            _timerSprites = new List<GMSprite>();

        // If fewer than eight sprites are assigned in the inspector, the list is rebuilt from
        // children named part1 to part8.
        if (_timerSprites.Count < 8)
        {
            _timerSprites.Clear();
            for (int i = 1; i <= 8; i++)
            {
                Transform temp = gameObject.transform.FindChild("part" + i);
                GMSprite tempR = temp.gameObject.GetComponent<GMSprite>();
                if (tempR != null)
                    _timerSprites.Add(tempR);
            }
        }

        _mainSprite = gameObject.transform.FindChild("bg").gameObject.GetComponent<GMSprite>();
        _mainSprite.SetHitBox();
        // Enlarges the bg hit area, which HitTest uses while the speed-boost window is open.
        _mainSprite.SetHitIncrease(1.6f);
        for (int i = 0; i < _timerSprites.Count; i++)
        {
            _timerSprites[i].SetVisible(false);
        }

        _play = false;
        _currentTime = 0f;
        // Each sprite stands for one eighth of the duration; SetTime recomputes this.
        _divisionTime = _timeDuration / 8;
        _lastAdjusted = 0;
        _tutorialPause = false;
        _withSpeedBoost = false;

        _cycler = gameObject.AddComponent<ControlledCycler>();
        int maxCycles = GMDataManager.GetInstance().GetGameConstant("speedboost_blinks");
        _cycler.SetMaxCycles(maxCycles);
        // The blink-speed constant is divided by 1000 and then scales both the cycler's step value
        // and its speed.
        float incSpeed = GMDataManager.GetInstance().GetGameConstant("speedboost_speedperblink") / 1000f;                
        _cycler.SetValues(1f, 0.5f, 1f, 0.4f * incSpeed );
        _cycler.SetSpeed(incSpeed * 0.6f);
        _cycler._OnPeak = OnSpeedBoostPeak;

        // A constant of 50 gives 0.5, so an applied boost runs time at 1.5 times normal speed.
        _speedEffect = GMDataManager.GetInstance().GetGameConstant("speedboost_bonus") / 100.0f;
    }

    public void SetupSpeedBoost()
    {
        _timerSpeedBoost = new SpriterAnimatedSprite("speedboost");
        _timerSpeedBoost._gameObject.transform.parent = transform;
        _timerSpeedBoost._gameObject.transform.localPosition = Vector3.zero;
    }

    public void StartTime()
    {
        // A second call while running is ignored, so elapsed time is not reset.
        if ( IsPlaying() ){
            return;
        }

        _play = true;
        SetVisible(true);
        for (int i = 0; i < _timerSprites.Count; i++)
        {
            _timerSprites[i].SetVisible(false);
        }
        _mainSprite.SetHitBox();
        _currentTime = 0f;
    }

    //Do this before starting the timer, or you will have to wait for a refill
    public void SetTime(float time)
    {
        _timeDuration = time;
        _divisionTime = _timeDuration / 8;
        _currentTime = 0f;
    }

    /// <summary>
    /// Resets scale and colour to their non-boosted state and sets _speedMultiplier to 1, so a
    /// boost from an earlier run does not carry over.
    /// </summary>
    public void StartWithTime(float time)
    {
        SetScale(1f);
        SetTime(time);
        StartTime();
        SetColor(GlobalVariables.YELLOW_TIMER);

        _speedMultiplier = 1.0f;
        _timerSpeedBoost.SetVisible ( false );
    }

    public void OnSpeedBoostPeak()
    {
       _timerSpeedBoost.ForcePlay ( "ripples" , false );
    }

    public void StartWithSpeedBoost(float time)
    {        
        // Set before StartWithTime, which does not clear it, so the boost window stays open during
        // the new run.
        _withSpeedBoost = true;
        StartWithTime(time);

        _speedMultiplier = 1.0f;
        _cycler.StartCycle();

        _timerSpeedBoost.SetVisible ( true );
        _timerSpeedBoost.Play ( "ripples" , false );       
    }

    public void ApplySpeedBoost()
    {                 
        // Applies at most once per boost window, because the flag is cleared here.
        if ( _withSpeedBoost )
        {
            SetAlpha(1.0f);
            SetScale(1f);
            SetColor(GlobalVariables.GREEN_TIMER);
            //Apply speedboost to timer
            _speedMultiplier = 1.0f + _speedEffect;            
            _withSpeedBoost = false;
            
            AppManager.GetInstance().PlaySFX("speed_up", false);
            AchievementManager.GetInstance().Trigger(AchievementTriggerType.STA_SPEED_BOOST);
        }
    }

    public bool IsPlaying()
    {
        return _play;
    }

    public void StopSpeedBoost()
    {
        if ( _withSpeedBoost )
        {
            //Apply speed boost is not finished!
            ApplySpeedBoost();

            _cycler.Stop ();
        }

        SetTutorialPause(false);

        _timerSpeedBoost.Play ("rays", false);
    }

    public void SetTutorialPause(bool val)
    {
        _tutorialPause = val;
        if (_tutorialPause)
        {
            // Puts time just past the first division so that segment shows while time stops
            // advancing. The raised cycle limit keeps the pulse going during the pause.
            _currentTime = _timeDuration / _timerSprites.Count + 0.01f;
            _timerSprites[0].SetVisible(true);
            _cycler.SetMaxCycles(1000);
        } else
        {
            int maxCycles = GMDataManager.GetInstance().GetGameConstant("speedboost_blinks");
            _cycler.SetMaxCycles(maxCycles);
        }
    }

    public void AllowAlpha(bool val)
    {
        _allowAlpha = val;
    }

    public void HideWhenFinished(bool val)
    {
        _hideWhenFinished = val;
    }

    public void SetPauseDelay(float delay)
    {
        _pauseDelay = delay;
    }

    //Used by orbs
    public void FastForward(float delta)
    {
        // Adds raw time, so the speed multiplier and any tutorial pause do not apply.
        _currentTime += delta;
    }

    public void UpdateTimer(float delta)
    {
        if (_timerSpeedBoost != null)
        {
            // The speed-boost animation advances even when the timer is stopped.
            _timerSpeedBoost.Update();
        }

        if (!_play)
            return;

        if (_pauseDelay > 0)
        {
            // While a delay remains, the frame's delta only reduces it. On the frame it runs out,
            // the leftover part of delta is not added to the time.
            _pauseDelay -= delta;
            return;
        }

        //Update time
        if (!_tutorialPause)
            _currentTime += delta*_speedMultiplier;

        //Calculate divisions
        int numOn = (int)(_currentTime / _divisionTime);
        // Example: division 0.5 and time 1.2 give numOn = 2 and leftOverAlpha = (1.2 - 1.0) / 0.5
        // = 0.4. Sprites 0 to 2 are shown, and sprite 2 fades in at 0.4.
        float leftOverAlpha = (_currentTime - numOn * _divisionTime) / _divisionTime;

        //Show sprites
        for (int i = 0; i < _timerSprites.Count; i++)
        {
            _timerSprites[i].SetVisible(i <= numOn);
            if (i == numOn && _allowAlpha)
            {
                _timerSprites[i].SetAlpha(leftOverAlpha);
            }
        }

        //Tell the last to be lit to fade from alpha 0.5 to alpha 1.0
        if (_lastAdjusted < numOn && _allowAlpha)
        {
            _timerSprites[_lastAdjusted].SetAlpha(1f);
        }
        _lastAdjusted = numOn;
        UpdateSpeedBoostEffect(delta);

        //Check for end of time
        if (_currentTime > _timeDuration)
        {
            _play = false;
            if (_timeFinishedEvent != null)
                _timeFinishedEvent();
            if (_hideWhenFinished)
                SetVisible(false);

            _withSpeedBoost = false;            
        }
    }

    private void UpdateSpeedBoostEffect(float delta)
    {
        //Check if in speed boost mode, and if so, scale accordingly
        if ( !_withSpeedBoost ){
            return;
        }

        // The scale pulse stops when the cycler has finished, even if the boost was never applied.
        if ( !_cycler.IsPlaying() ){
            return;
        }

        _cycler.ControlledUpdate ();

        float scale = _cycler.GetValue ();
        SetScale(scale);        
    }

    public void PlayRayAnimation(  )
    {
       _timerSpeedBoost.SetVisible ( true );
       _timerSpeedBoost.Play ("rays",false);        
    }

    public void SetColor(Color col)
    {
        for (int i = 0; i < _timerSprites.Count; i++)
        {
            if (_timerSprites[i] != null)
                _timerSprites[i].SetColor(col);
        }
    }

    public void SetAlpha(float alpha)
    {
        // Visibility is recomputed from the elapsed time as in UpdateTimer, so changing alpha
        // cannot reveal segments that have not been reached.
        int numOn = (int)(_currentTime / _divisionTime);
        for (int i = 0; i < _timerSprites.Count; i++)
        {
            _timerSprites[i].SetVisible(i <= numOn);
            if (_timerSprites[i] != null)
            {
                _timerSprites[i].SetAlpha(alpha);
            }
        }

        _mainSprite.SetAlpha(alpha);
    }

    public void SetScale(float scale)
    {
        Vector3 scaleVector = new Vector3(scale, scale, 1.0f);
        gameObject.transform.localScale = scaleVector;        
    }

    public void SetVisible(bool val)
    {
        gameObject.SetActive(val);
    }

    public void StopTimer()
    {
        _cycler.Stop();
        _play = false;
        SetVisible(false);
    }

    /// <summary>
    /// True only while the timer is active, a boost window is open and the pulse is still running.
    /// </summary>
    public bool HitTest(float x, float y)
    {
        if (!gameObject.activeSelf)
            return false;

        if ( !_withSpeedBoost )
            return false;

        if ( !_cycler.IsPlaying() )
            return false;

        return _mainSprite.HitTest(x,y);
    }

}
