/*
 * Runs the HUD for a timed round. A rotating arrow shows elapsed time, a scaling bar shows
 * remaining life, and a label shows the level's total score. The constructor builds the elements
 * with default values, then SyncWithLevelData replaces them from the selected queue data and
 * graveyard constants. Each unpaused Update advances the clock, turns the arrow and fires
 * low-time, morning, rooster and end-of-time effects as their times are crossed. UpdateLife
 * animates the bar, and FinshedScaling raises the end-of-life event once the bar settles at zero.
 */
using System;
using UnityEngine;

public class StoneHud : Window
{
	private const float _TIME_BLINK_SPEED = 0.6f;

	private const float _TIME_BLINK_INCREASE = 0.33f;

	private const float _MAX_ARROW_ANGLE = 90f;

	private float _timer;

	private float _currentTime;

	private int _currentScore;

	/// <summary>
	/// Life values default to 5, so the first SetMeter call, made before level data is read,
	/// animates from 5/5 to 5/5, which is a full bar.
	/// </summary>
	private int _currentLife = 5;

	private int _prevLife = 5;

	private int _perfect = 5;

	/// <summary>
	/// Both trigger times count elapsed seconds since the round began, not seconds remaining.
	/// </summary>
	private float _triggerMorningTime = 60f;

	private float _triggerRoosterTime = 60f;

	/// <summary>
	/// Holds the last ratio passed to SetTime, so each low-time threshold fires only on the frame
	/// it is crossed.
	/// </summary>
	private float _prevRatio;

	private float _lowTimeRatio = 0.75f;

	private float _lowTimeRatio2 = 0.9f;

	private GMSprite _arrow;

	private GMSprite _meter;

	private ScalingBar _meterFill;

	private Blinker _lowTimeBlinker;

	public StoneHud.EndTimeEvent _endTimeEvent;

	public StoneHud.EndLifeEvent _endLifeEvent;

	public StoneHud()
	{
		base.SetupWindow("StoneHud");
		GMTween component = this._gameObject.GetComponent<GMTween>();
		component.SetupFromAbove(0.3f);
		component._time = 0.3f;
		component._windowShowEvent = new GMTween.WindowShowEvent(this.Shown);
		this._state = WindowState.HIDDEN;
		this._uiType = UI_Type.HUD;
		this.AssignButtonFunctions();
		// AssignElements runs before SyncWithLevelData, so its SetMeter uses the default life
		// values. Its SetTime(0) runs before the blinker exists; this works because a ratio of 0
		// crosses neither default threshold.
		this.AssignElements();
		this.SyncWithLevelData();
	}

	private void AssignElements()
	{
		this._arrow = base.GetSprite("arrow");
		Assertion.AssertNotNull(this._arrow, "StoneHud arrow");
		this.SetTime(0f);
		this._meter = base.GetSprite("meterfill");
		this._meterFill = this._meter.gameObject.AddComponent<ScalingBar>();
		this.SetMeter();
	}

	private void SetMeter()
	{
		// Fill is a life fraction clamped to 1, so 3 of 5 life gives 0.6. If the previous fraction
		// is above 1, the method returns before any animation or blinker setup.
		float fill = (float)this._currentLife / this._perfect;
		if (fill > 1f)
		{
			fill = 1f;
		}
		float prevFill = (float)this._prevLife / this._perfect;
		if (prevFill > 1f)
		{
			return;
		}
		this._meterFill.StartScale(prevFill, fill, 0.25f);
		this._meterFill._endScalingEvent = new ScalingBar.EndScalingEvent(this.FinshedScaling);
		this._lowTimeBlinker = base.GetSprite("timerlow").GetGameObject().AddComponent<Blinker>();
		this._lowTimeBlinker.StopBlinker();
		this._lowTimeBlinker.HideSprites();
		this._lowTimeBlinker._minAlpha = 0f;
		this._lowTimeBlinker._useFade = false;
		this._lowTimeBlinker.SetCycle(0.6f);
		this._lowTimeBlinker._cycleBreak = 0f;
	}

	private void SyncWithLevelData()
	{
		if (LevelManager.GetInstance()._selectedQueueData == null)
		{
			return;
		}
		this._currentTime = 0f;
		this._timer = LevelManager.GetInstance()._selectedQueueData._levelTime;
		// Turns countdowns into elapsed-time triggers. With a level time of 120 and
		// time_till_morning of 30, the morning fade starts once 90 seconds have passed.
		this._triggerMorningTime = this._timer - GMDataManager.GetInstance().GetGraveyardConstant("time_till_morning");
		this._triggerRoosterTime = this._timer - GMDataManager.GetInstance().GetGraveyardConstant("time_to_crow");
		this._currentScore = 0;
		this._currentLife = GMDataManager.GetInstance().GetGraveyardConstant("stonedef_playerhp");
		this._perfect = this._currentLife;
		this._prevLife = this._currentLife;
		if (LevelManager.GetInstance()._townID == 8)
		{
			this._sprites["icon"].SwitchSprite("hud_icon_plane");
		}
		this._prevRatio = 0f;
		// The game constants are percentages, so 75 becomes a ratio of 0.75 of the level time.
		this._lowTimeRatio = GMDataManager.GetInstance().GetGameConstant("start_red_timer") / 100f;
		this._lowTimeRatio2 = GMDataManager.GetInstance().GetGameConstant("start_red_timer2") / 100f;
	}

	public override void AssignButtonFunctions()
	{
		this._buttons["button_pause"]._buttonPressedEvent = new Button.ButtonPressEvent(this.ShowPauseMenu);
	}

	public void ShowPauseMenu()
	{
		bool shown = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.PAUSE_MENU);
		if (shown)
		{
			InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
			Singleton.GetInstance().GlobalPause();
			UIManager.GetInstance().ShowBlackFade();
			UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER2);
		}
	}

	public void ShowSummary()
	{
		bool shown = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.GRAVE_SUMMARY);
		if (shown)
		{
			InputManager.GetInstance().PopLayer(eInputLayers.INGAME_HUD);
		}
		else
		{
			Debug.Log("CANNOT SHOW STONE SUMMARY");
		}
	}

	public override bool ClickedButton(KeyCode keycode)
	{
		if (keycode == KeyCode.Escape)
		{
			this.ShowPauseMenu();
			return true;
		}
		return false;
	}

	public void Shown()
	{
		InputManager.GetInstance().PushLayer(eInputLayers.INGAME_HUD, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
		base.RefreshButtonHitboxes();
		UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER);
		UIManager.GetInstance().HideBlackFade();
	}

	public void UpdateLife(int escaped)
	{
		// escaped counts life lost from the full amount. With _perfect 5 and 2 escaped, life is 3;
		// larger counts clamp it at 0.
		int life = this._perfect - escaped;
		if (life < 0)
		{
			life = 0;
		}
		this._prevLife = this._currentLife;
		this._currentLife = life;
		this.SetMeter();
	}

	public void UpdateScore()
	{
		this._currentScore = LevelManager.GetInstance()._totalScore;
		string text = this._currentScore.ToString("$#,0");
		this._texts["text_scorevalue"].SetText(text);
	}

	public void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			this.ShowPauseMenu();
		}
		if (this._pauseTime)
		{
			return;
		}
		float currentTime = this._currentTime;
		this._currentTime += Time.deltaTime;
		this.SetTime(this._currentTime / this._timer);
		// Comparing the time before and after this frame makes the morning fade and the rooster
		// sound fire once, on the frame their trigger is crossed.
		if (currentTime < this._triggerMorningTime && this._currentTime >= this._triggerMorningTime)
		{
			InteriorBackground.GetInstance().StartMorningFade();
		}
		if (currentTime < this._triggerRoosterTime && this._currentTime >= this._triggerRoosterTime)
		{
			AppManager.GetInstance().PlaySFX("rooster", false);
		}
		// This check is not edge-based, so the event is raised on each unpaused frame while
		// elapsed time is at or past the limit.
		if (this._currentTime >= this._timer && this._endTimeEvent != null)
		{
			this._endTimeEvent();
		}
	}

	private void SetTime(float ratio)
	{
		// The arrow sweeps 90 degrees over the round: a ratio of 0.5 gives 45, and ratios past 1
		// stay at 90.
		float angle = ratio * 90f;
		if (angle > 90f)
		{
			angle = 90f;
		}
		this._arrow.SetRotation(angle);
		if (this._prevRatio < this._lowTimeRatio && ratio >= this._lowTimeRatio)
		{
			this._lowTimeBlinker.StartBlinker(0f);
			AppManager.GetInstance().PlaySFX("timer_warn", false);
		}
		else if (this._prevRatio < this._lowTimeRatio2 && ratio >= this._lowTimeRatio2)
		{
			// Past the second ratio the blink cycle shrinks to a third, for example from 0.6 to
			// about 0.2. Because of the else, a single step that crosses both ratios only starts
			// the blinker.
			this._lowTimeBlinker.SetCycle(this._lowTimeBlinker._cycle * 0.33f);
			AppManager.GetInstance().PlaySFX("timer_warn", false);
		}
		this._prevRatio = ratio;
	}

	public void FinshedScaling()
	{
		// Runs when the meter animation ends, so the end-of-life event waits until the bar has
		// visibly reached zero; the total score is zeroed first.
		if (this._currentLife == 0 && this._endLifeEvent != null)
		{
			LevelManager.GetInstance()._totalScore = 0;
			this._endLifeEvent();
		}
	}

	public override void Destroy()
	{
		this._arrow = null;
		this._meter = null;
		this._meterFill = null;
		UnityEngine.Object.Destroy(this._gameObject);
	}

	public delegate void EndTimeEvent();

	public delegate void EndLifeEvent();
}
