/*
 * Spreads the loading of the achievements screen over several timed frames. Each time the delay
 * passes, Update runs one PostcardsManager step chosen by _loadCounter and moves the loading
 * screen to the next frame. After the seventh step it fires _endLoadEvent. Start must run first,
 * because it resets the counter and timer and shows the loading screen.
 */
using UnityEngine;

public class AchievementsLoadState : AchievementsUpdateState
{
    public int _loadCounter;
    public EndLoadEvent _endLoadEvent;
    public Loading _loadScreen;

	private float _timer;
	private float _loadDelay = 0.4f;

    public void Start()
    {
        _loadCounter = 0;
		_loadScreen.SetVisible(true);
		_loadScreen.SetFrame(1);
        _loadScreen.SetText("LOADING_ACHIEVEMENT");
		// There are 3/14 of a second between steps, so the seven loading steps take about 7 × 3/14
		// = 1.5 seconds.
		_loadDelay = 3f/14f;
        // The timer starts at the full delay, so the first Update passes the gate at once. That
        // pass matches no step and only moves the counter from 0 to 1.
        _timer = _loadDelay;
    }
    
    public void Update()
    {
        if(UpdateTimer())
		{
			return;
		}
		if(_loadCounter == 1)
        {
            PostcardsManager.GetInstance().LoadPrefabs();
        }
        else if(_loadCounter == 2)
        {
            PostcardsManager.GetInstance().LoadFocusedSprite();
        }
        else if(_loadCounter == 3)
        {
            PostcardsManager.GetInstance().LoadFocusedTexts();
        }
        else if(_loadCounter == 4)
        {
            PostcardsManager.GetInstance().InitializeLibraries();
        }
        else if(_loadCounter == 5)
        {
            PostcardsManager.GetInstance().InitializeButtons();
        }
        else if(_loadCounter == 6)
        {
            PostcardsManager.GetInstance().LoadAchievementData();
        }
        else if(_loadCounter == 7)
        {
            PostcardsManager.GetInstance().SetPage(1, true, true);
        }
        _loadCounter++;
        if(_loadScreen != null)
        {
            _loadScreen.SetFrame(_loadCounter);
        }
        // A counter of 8 means steps 1 to 7 have all run.
        if(_loadCounter > 7)
        {
            if(_endLoadEvent != null)
                _endLoadEvent();
            else
            {
                UnityEngine.Debug.Log("_endLoadEvent is NULL");
            }
        }
    }

    public bool UpdateTimer()
    {
        // Only counters below 10 are throttled. The method returns true while the frame should be
        // skipped, and it resets the timer to zero once more than _loadDelay seconds have built
        // up.
        if(_loadCounter < 10)
        {
            _timer += Time.deltaTime;
            if(_timer > _loadDelay)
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

    public bool MouseDown(float x, float y)
    {
        return false;
    }

    public bool MouseUp(float x, float y)
    {
        return false;
    }

    public void MouseMove(float x, float y)
    {
    }

    public void Destroy()
    {
        _endLoadEvent = null;
        _loadScreen = null;
    }

    public delegate void EndLoadEvent();
}
