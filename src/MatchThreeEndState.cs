/// <summary>
/// Closing state after the match-three chase: Start stops all sound effects and logs the finish for
/// the current town, then Update counts down three seconds of unpaused time before showing the
/// summary and a black fade. Mouse presses and releases are consumed.
/// </summary>
public class MatchThreeEndState : GameState
{
	private float _delay;

	public string GetName()
	{
		return "MatchThreeEndState";
	}

	public void Start()
	{
		AppManager.GetInstance().StopAllSFX();
		_delay = 3f;
		LORVOZAFunctions.LogMiniGameFinished("chase_town_" + LevelManager.GetInstance()._townID);
	}

	public void Stop()
	{
	}

	public void Update(float delta)
	{
		if (Singleton.GetInstance().CheckPause())
		{
			return;
		}
		if (_delay > 0f)
		{
			_delay -= delta;
			// Runs only once, since _delay stays at or below zero after this.
			if (_delay <= 0f)
			{
				UIManager.GetInstance().Show(UI_Type.MATCH3_SUMMARY);
				UIManager.GetInstance().ShowBlackFade();
			}
		}
	}

	public void Pause()
	{
	}

	public void Resume()
	{
	}

	public bool IsFinished()
	{
		return false;
	}

	public bool MouseDown(float x, float y)
	{
		return true;
	}

	public bool MouseUp(float x, float y)
	{
		return true;
	}

	public void MouseMove(float x, float y)
	{
	}

	public void MouseDown2(float x, float y)
	{
	}

	public void MouseUp2(float x, float y)
	{
	}
}
