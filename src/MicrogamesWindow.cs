/*
 * Base for every microgame window, holding the lifecycle shared by the concrete games. A subclass
 * calls InitializeBase after building its object, then SetupBase during setup to prepare the show
 * tween, the tutorial check, the timer and the instruction text. It calls ShownBase from Shown,
 * which the tween's show event invokes; ShownBase pushes the microgame input layer and pauses the
 * main game outside LOCA mode. MicrogameWon or MicrogameLost sets the end flag and feedback state
 * and lets the timer play its end animation. When that animation ends, EndGame hides the window,
 * resumes the game, reports the result and pops the input layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MicrogamesWindow : Window
{
	private const float X_BORDER_MAX = 0.9f;
	private const float Y_BORDER_MAX = 0.6f;
	private const float Z_OFFSET = -4f;

	protected const float GMTWEEN_OFFSET = 1.76f;

	protected bool _hasTutorial;
	protected bool _testMode;
	protected bool _paused;
	protected Station _station;
	protected MicrogameTimer _timer;
	private GMText _gameInstructionText;
	protected GMTween _tween;
	protected GMSprite _commonBG;

	protected CursorType _currentCursor = CursorType.NORMAL;
	protected bool _zombieCursorPaused = false;

    public bool _endFlag;

	/// <summary>
	/// Once HAPPY, the state stays locked until ResetFeedbackState, which runs when the window
	/// hides and when the timer restarts.
	/// </summary>
	private MicrogameFeedbackState _feedbackState;


	public bool HasTutorial
	{
		get { return _hasTutorial; }
	}

	public MicrogameFeedbackState feedbackState
	{
		get { return _feedbackState; }
	}



	public MicrogamesWindow()
	{
		_texts = new Dictionary<string, GMText>();
		_paused = false;
		_feedbackState = MicrogameFeedbackState.NEUTRAL;
	}

	public abstract void Initialize();

	public abstract void SetupMobileScaling();

	public abstract void SetupMicrogame_Test(int testLevel);

	public abstract void SetupMicrogame(Station station);

	public abstract void Shown();


	
	protected void InitializeBase()
	{
		_tween = _gameObject.GetComponent<GMTween>();
		_tween.Hide();
		_state = WindowState.HIDDEN;
		_hasTutorial = false;

		GMSprite[] sprites = _gameObject.GetComponentsInChildren<GMSprite>(true);
		foreach (var item in sprites)
		{
			if (item.name.Contains("common_bg"))
			{
				_commonBG = item;
				break;
			}
		}

		_gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Needs InitializeBase to have run first, because _tween is assigned there; the tween's show
	/// and hide events are rebound on every setup.
	/// </summary>
	protected void SetupBase(string instructionText, Station st)
	{
		//default
		_tween.SetupStartX(0);

		if (st != null)
		{
			_hasTutorial = TutorialManager.GetInstance().TriggerMicrogameTutorial(st._ID);

			//start it from the left side
			if (_hasTutorial)
				_tween.SetupStartX(Y_BORDER_MAX);
		}

		_endFlag = false;

        _tween.SetupFromAbove(GMTWEEN_OFFSET);
        _tween._windowShowEvent = Shown;
        _tween._windowHideEvent = Hidden;
		_tween.ClearHideList();
		
        SetupTimer();
        SetInstructions(Language.Get(instructionText));
	}

	/// <summary>
	/// Clamps a value to the range from minus max to max; for example, with max 0.9 a value of 1.2
	/// becomes 0.9 and -1.0 becomes -0.9.
	/// </summary>
	private float CheckWindowPosition(float current, float max)
	{
		if (current > max)
			return max;
		else if (current < max * -1)
			return max * -1;

		return current;
	}

	protected void ShownBase()
	{
		if (PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.LOCA)
		{
			InputManager.GetInstance().PushLayer(eInputLayers.MICROGAME, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		}
		else
		{
			// Outside LOCA mode only this layer takes input, and the whole game clock is paused
			// unless it already is; EndGame resumes it.
			InputManager.GetInstance().PushLayer(eInputLayers.MICROGAME, this, LayerControl.PROCESS_THIS_LAYER_ONLY);

			//stop whole game clock
			if (!Singleton.GetInstance().CheckPause())
				Singleton.GetInstance().MicrogamePause();
		}

		CheckForTutorial();

		_commonBG.UpdateHitBox();

		// Starts with the zombie cursor paused when the pointer is already over the common
		// background.
		_zombieCursorPaused = _commonBG.HitTest(Input.mousePosition.x, Input.mousePosition.y);
		if (_zombieCursorPaused)
		{
            UpdateCustomCursor();
		}
	}

	private void Hidden()
	{
		ResetFeedbackState();
		ZombieManager.GetInstance()._pauseCustomCursor = false;
	}

	public void ResetFeedbackState()
	{
		_feedbackState = MicrogameFeedbackState.NEUTRAL;
		_timer.UpdateFeedbackImage();
	}

	public void SetFeedbackState(MicrogameFeedbackState state)
	{
		// After a win, a later ANGRY or NEUTRAL request is ignored here.
		if (_feedbackState == MicrogameFeedbackState.HAPPY)
			return;

		if (_feedbackState != state)
		{
			_feedbackState = state;
			_timer.UpdateFeedbackImage();
		}
	}

	public void PlayDefaultUltraLoca()
	{
		// Plays only after a win has set HAPPY; a female zombie at a station gets a different
		// clip.
		if (_feedbackState == MicrogameFeedbackState.HAPPY)
		{
			var clipName = "microgames/ultraloca";
		
			if (_station != null && _station._zombie.IsFemale())
			{
				clipName = "microgames/mg_ultraloca_woman";
			}

			AppManager.GetInstance().PlaySFX(clipName, false);
		}
	}

	public void KeepHidden(GameObject obj)
	{
		_tween.KeepHidden(obj);
	}

	public void KeepHidden(GMSprite spr)
	{
		_tween.KeepHidden(spr);
	}

	public void KeepHidden(GMSpriteObject sprObj)
	{
		_tween.KeepHidden(sprObj);
	}

	public void MicrogameWon()
	{
		_endFlag = true;
		SetFeedbackState(MicrogameFeedbackState.HAPPY);
		SetInstructions(Language.Get("MICROGAME_PERFECT"));
		_timer.PlayEndAnimation();
	}

	public void MicrogameLost()
	{
		_endFlag = true;
		// Clearing _started stops the timer's Update from counting during the end animation.
		_timer._started = false;
		SetFeedbackState(MicrogameFeedbackState.ANGRY);
		_timer.PlayEndAnimation();
	}

	public void EndGame()
	{
		Hide();
		Singleton.GetInstance().MicrogameResume();
        // Test rounds have no station, so no result is reported.
        if (!_testMode)
            _station._zombie.StopMicrogame(_feedbackState == MicrogameFeedbackState.HAPPY);

		CheckTutorialEnd();
        InputManager.GetInstance().PopLayer(eInputLayers.MICROGAME);

		SetCustomCursor(CursorType.NORMAL);
	}

	public void SetCustomCursor(CursorType type)
	{
		if (_currentCursor == type)
			return;

		_currentCursor = type;
	}

	private void UpdateCustomCursor()
	{
		ZombieManager.GetInstance()._pauseCustomCursor = _zombieCursorPaused;
	}

    public void SetPause(bool pause)
    {
        _paused = pause;
    }

	protected void SetupTimer()
	{
		if (_timer == null)
		{
			_timer = _gameObject.GetComponentInChildren<MicrogameTimer>();
			_timer.Initialize(this);

			var texts = _timer.GetComponentsInChildren<GMText>();
			foreach (var item in texts)
			{
				if (item.name == "instructions_text")
					_gameInstructionText = item;
			}
			// This branch runs only on the first setup, so the key is added once; later setups
			// restart the existing timer instead.
			_texts.Add("text_instructions", _gameInstructionText);

		}
		else
		{
			_timer.Restart();
		}

		_timer.Setup();

		if( PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.RELAXED )
		{
			_timer.HideTimer();
		}
	}

	public void SetInstructions(string text)
	{
		_gameInstructionText.SetText(text);
	}

	public void CheckForTutorial()
	{
		if (_testMode)
		{
			_hasTutorial = false;
		}
		else if (!_hasTutorial)
		{
			_hasTutorial = TutorialManager.GetInstance().TriggerMicrogameTutorial(_station._ID);
		}
	}

	public void CheckTutorialEnd()
	{
		if (_hasTutorial)
		{
			TutorialManager.GetInstance().IncrementNode();
			_hasTutorial = false;
		}

        //stop the timer while the game is finishing
        _timer.SetPause(true);
	}

    /// <summary>
    /// MouseDown and MouseUp both return whether the point hits the common background.
    /// </summary>
    public override bool MouseUp(float x, float y)
    {
        return _commonBG.HitTest(x, y);
    }

	public override void MouseMove(float x, float y)
	{
		// Toggles the zombie cursor pause only when the pointer crosses the common background's
		// edge, not on every move.
		if (_zombieCursorPaused != _commonBG.HitTest(x, y))
        {
			_zombieCursorPaused = !_zombieCursorPaused;
			UpdateCustomCursor();
		}
	}

    public override bool MouseDown(float x, float y)
    {
        return _commonBG.HitTest(x, y);
    }
}
