/*
 * Drives a microgame's countdown bar and feedback face for the window that initializes it.
 * Initialize finds the named sprites and animations, Restart resets them before each round, and
 * StartTimer begins counting unless the profile is in relaxed mode. Update advances the counter
 * each frame unless a tutorial, pause or the end flag blocks it. It shrinks the bar, steps its
 * sprite down from high to mid to low, and reports a loss when time runs out. The window's
 * feedback state picks the end animation, and when it finishes the window's EndGame runs.
 */
using UnityEngine;

public class MicrogameTimer : MonoBehaviour
{
	private const float TIMER_HIGH_RATIO = 0.5f;
	private const float TIMER_LOW_RATIO = 0.25f;

	private MicrogameTimerScale _currentScale;
	private MicrogamesWindow _window;
	private GMSprite _timerBar;
	private GMSprite _feedbackFace;
	private GMSprite _timerBG;
	private GMAnimation _angryFaceAnimation;
	private GMAnimation _happyFaceSunRayAnimation;
	private GMAnimation _winAnimation;
	private GMAnimation _loseAnimation;

	private float _totalTime;
	private float _counter;
	public bool _started;
	private bool _paused;
	
	//Asset collection
	private string COLLECTION_NAME = "SpriteCollections/microgame";

	public MicrogameTimer()
	{
	}

	private void Awake()
	{
		Singleton.GetInstance();
		  // Registers with the shared singleton's timer list when the component wakes.
		  Singleton.GetInstance()._microgameTimers.Add(this);

            COLLECTION_NAME = "SpriteCollections/microgame_phone";
	}

    private void Update()
	{
		if (_started && !_window.HasTutorial && !_paused && !_window._endFlag)
		{
			_counter += Time.deltaTime;
			// Fraction of time left: with a total of 10 s, a counter of 6 s gives 0.4, below 0.5,
			// so the bar switches from high to mid; at 8 s it is 0.2, below 0.25, so it turns low
			// and the face turns angry.
			float gameTimeLeft = (_totalTime - _counter) / _totalTime;

			// Only one step is taken per frame, so if the fraction drops from high straight past
			// the low ratio, low is reached on the following frame.
			switch (_currentScale)
			{
				case MicrogameTimerScale.HIGH:
					if (gameTimeLeft < TIMER_HIGH_RATIO)
					{
						_currentScale = MicrogameTimerScale.MID;
						_timerBar.SetSpriteDetails(COLLECTION_NAME, "timer_mid");
					}
					break;

				case MicrogameTimerScale.MID:
					if (gameTimeLeft < TIMER_LOW_RATIO)
					{
						_currentScale = MicrogameTimerScale.LOW;
						_timerBar.SetSpriteDetails(COLLECTION_NAME, "timer_low");
						_window.SetFeedbackState(MicrogameFeedbackState.ANGRY);
					}
					break;

				default:
					break;
			}

			_timerBar.SetScale(gameTimeLeft, 1, 1);

			//time ran out... mg lost
			if (_counter >= _totalTime && !_window._endFlag)
			{
				_window.MicrogameLost();
			}	
		}
	}

	public void Initialize(MicrogamesWindow mgWindow)
	{
		_totalTime = 0;
		_counter = 0;
		_window = mgWindow;
		GMSprite[] sprites = GetComponentsInChildren<GMSprite>(true);
		foreach (var sprite in sprites)
		{
			if (sprite.name == "feedback")
			{
				_feedbackFace = sprite;

				// In relaxed mode the feedback face's parent is moved to x 0.
				if( PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.RELAXED )
				{	
					// position offset
					Vector3 outPos = _feedbackFace.transform.parent.localPosition;
					outPos.x = 0.0f;
					_feedbackFace.transform.parent.localPosition = outPos;
				}
			}
			else if (sprite.name == "timer_progress")
				_timerBar = sprite;
			else if (sprite.name == "timer_bg")
				_timerBG = sprite;
		}

		GMAnimation[] animations = GetComponentsInChildren<GMAnimation>(true);
		foreach (var item in animations)
		{
			item.Initialize();

			if (item.name == "feedback")
			{
				_angryFaceAnimation = item;
			}
			else if (item.name == "sun_ray")
			{
				_happyFaceSunRayAnimation = item;
				_happyFaceSunRayAnimation.SetVisible(false);
			}
			else if (item.name == "omz")
			{
				_loseAnimation = item;
				// Both end animations share OnEndAnimationEnded, so the window's EndGame runs when
				// either one finishes.
				_loseAnimation._OnAnimationEnded = OnEndAnimationEnded;
				_loseAnimation.SetVisible(false);
			}
			else if (item.name == "ultra_loca")
			{
				_winAnimation = item;
				_winAnimation._OnAnimationEnded = OnEndAnimationEnded;
				_winAnimation.SetVisible(false);
			}
		}

	}

	public void Setup()
	{
		_window.KeepHidden(_happyFaceSunRayAnimation.gameObject);
		_window.KeepHidden(_loseAnimation.gameObject);
		_window.KeepHidden(_winAnimation.gameObject);
	}

	public void Restart()
	{
		_started = false;
		_counter = 0;
		_currentScale = MicrogameTimerScale.HIGH;
		// Resetting to HIGH with the high bar sprite lets Update's step-down run again from the
		// top.
		_timerBar.SetSpriteDetails(COLLECTION_NAME, "timer_high");
		_timerBar.SetScale(1);

		_window.ResetFeedbackState();
		UpdateFeedbackImage();
		SetPause(false);

		_window.KeepHidden(_timerBar);
	}

	public void HideTimer()
	{
		_timerBG.SetVisible(false);
		_timerBar.SetVisible(false);
	}


	public void StartTimer(float time)
	{
		// Relaxed mode leaves _started false, so Update never counts and the round cannot be lost
		// on time.
		if (PlayerDataManager.GetInstance().GetActiveProfile()._gameMode == GameMode.RELAXED)
			return;
		
		_started = true;
		_totalTime = time;
		_counter = 0;
		_timerBar.SetVisible(true);
	}

	public void SetPause(bool pause)
	{
		_paused = pause;
	}

	public void UpdateFeedbackImage()
	{
		var state = _window.feedbackState;

		// Update the feedback animations (sun rays, angry lines, etc.)
		switch (state)
		{
			case MicrogameFeedbackState.NEUTRAL:
				_feedbackFace.SetSpriteDetails(COLLECTION_NAME, "feedback1");
				_angryFaceAnimation.Stop();
				_happyFaceSunRayAnimation.Stop();
				_happyFaceSunRayAnimation.SetVisible(false);
				break;

			case MicrogameFeedbackState.HAPPY:
				_feedbackFace.SetSpriteDetails(COLLECTION_NAME, "feedback2");
				_angryFaceAnimation.Stop();
				_happyFaceSunRayAnimation.SetVisible(true);
				_happyFaceSunRayAnimation.Play();
				break;

			case MicrogameFeedbackState.ANGRY:
				_feedbackFace.SetSpriteDetails(COLLECTION_NAME, "feedback3");
				_angryFaceAnimation.Play();
				_happyFaceSunRayAnimation.Stop();
				_happyFaceSunRayAnimation.SetVisible(false);
				break;
		}
	} 


    public void OnEndAnimationEnded()
    {
        _window.EndGame();
    }

	public void PlayEndAnimation()
	{
		switch (_window.feedbackState)
		{
			case MicrogameFeedbackState.HAPPY:
				_winAnimation.SetVisible(true);
				_winAnimation.Play();
				break;

			case MicrogameFeedbackState.ANGRY:
				AppManager.GetInstance().PlaySFX("microgames/omz", false);
				_loseAnimation.SetVisible(true);
				_loseAnimation.Play();
				break;

			default:
                // A neutral state has no end animation, so EndGame is called at once.
                OnEndAnimationEnded();
				break;
		}
	}
}
