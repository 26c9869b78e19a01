/*
 * Offers an optional drag-arrow bonus at grave-whack stations. CheckAndGenerateHelper rolls a help
 * count from per-town chance data. Unless the roll gives -1, it shows a GraveWhackDirection arrow
 * at the station in a random direction. Each confirmed drag plays a sound and the timer's ray
 * animation, then shows a new direction while helps remain. When none remain, the arrow hides and
 * the station timer is fast-forwarded by its full duration. Initialize must run first; calling it
 * again destroys the old arrow object and reloads the data.
 */
using UnityEngine;

public class GraveWhackHelper : InputHandler
{
    private const string HELPER_SPRITE = "arrow_helper";

    private GraveWhackHelperData _data;
    private GameObject _gameObject;
    private GraveWhackDirection _dragButton;

    private GMTimer _activeTimer;
    private int _activeHelps;
    /// <summary>
    /// The arrow direction now shown; HelpConfirmed keeps drawing until the new direction differs
    /// from this one.
    /// </summary>
    private GraveWhackHelperDirection _activeHelpDirection;

    public GraveWhackHelper()
    {
        _activeHelps = 0;
    }

    public void Initialize(int townID)
    {
        if (_gameObject != null)
        {
            Object.Destroy(_gameObject);
        }

        _data = new GraveWhackHelperData();
        _data.Load(townID);

        _gameObject = new GameObject();
        _gameObject.name = "GraveWhackHelper";

        GameObject dragButton = (GameObject)(Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Microgame/GraveWhackHelper")));
        dragButton.transform.parent = _gameObject.transform;

        _dragButton = dragButton.GetComponent<GraveWhackDirection>();
        _dragButton.Initialize();
        // The arrow calls back here when a completed drag is released.
        _dragButton._OnEndReached = new GraveWhackDirection.GraveWhackDirectionEvent(this.HelpConfirmed);
        // The arrow is placed at z equal to minus GlobalVariables.BUBBLE_LAYER.
        _dragButton.SetZLayer(GlobalVariables.BUBBLE_LAYER * -1);
        _dragButton.SetVisible(false);

        _activeTimer = null;
    }

    public void HelpConfirmed()
    {
        AppManager.GetInstance().PlaySFX(HELPER_SPRITE, false);

        if (_activeTimer != null)
        {
            _activeTimer.PlayRayAnimation();
        }

        if (_activeHelps > 0)
        {
            //find a new direction that wasn't active before.
            GraveWhackHelperDirection prev = _activeHelpDirection;

            // Redraws until the direction differs from the previous one, so two consecutive arrows
            // never point the same way.
            while (_activeHelpDirection == prev)
            {
                _activeHelpDirection = (GraveWhackHelperDirection)Random.Range(0, 3);
            }

            GenerateHelp(_activeHelpDirection);
            _activeHelps--;
        }
        else
        {
            _dragButton.SetVisible(false);

            if (_activeTimer != null)
            {
                _activeTimer.FastForward(_activeTimer._timeDuration);
            }
        }
    }

    public void CheckAndGenerateHelper(Station station, GMTimer timer)
    {
        // Worked counts: a roll of 2 is decremented to 1 below, and the first confirmation shows a
        // second arrow and drops it to 0. The next confirmation then ends the help. A roll of 0
        // gives one arrow. -1 means no helper this time.
        _activeHelps = GetRandomHelpCount();
        if (_activeHelps != -1)
        {
            _activeHelpDirection = (GraveWhackHelperDirection)Random.Range(0, 3);
            _dragButton.SetPosition(station.GetTopSpritePosition());
            GenerateHelp(_activeHelpDirection);

            _activeTimer = timer;
            _activeHelps--;
        }
    }

    public void CloseHelper()
    {
        // -1 matches GetRandomHelpCount's no-help value.
        _activeHelps = -1;

        _dragButton.Close();
        _activeTimer = null;
    }

    private int GetRandomHelpCount()
    {
        int retVal = -1;
        // The roll is an integer from 0 to 99.
        int randomIdx = Random.Range(0, 100);

        // Every key whose chance value is at or below the roll overwrites retVal, so the result is
        // the last qualifying key enumerated. For example, with chances 0:30 and 1:70 and a roll
        // of 50, only key 0 qualifies and 0 is returned. If every chance exceeds the roll, the
        // result stays -1.
        foreach (int idx in _data.Chances.Keys)
        {
            if (_data.Chances[idx] <= randomIdx)
            {
                retVal = idx;
            }
        }

        return retVal;
    }

    private void GenerateHelp(GraveWhackHelperDirection direction)
    {
        // Maps each direction to the arrow's z rotation in degrees.
        switch (direction)
        {
            case GraveWhackHelperDirection.RIGHT:
                _dragButton.Setup(0);
                break;
            case GraveWhackHelperDirection.UP:
                _dragButton.Setup(90);
                break;
            case GraveWhackHelperDirection.DOWN:
                _dragButton.Setup(270);
                break;
            case GraveWhackHelperDirection.LEFT:
                _dragButton.Setup(180);
                break;
        }
    }

    public bool MouseDown(float x, float y)
    {
        return _dragButton.MouseDown(x, y);
    }

    public bool MouseUp(float x, float y)
    {
        _dragButton.MouseUp(x, y);

        // The release is passed on to the arrow but never reported as consumed.
        return false;
    }

    public void MouseMove(float x, float y)
    {
        _dragButton.MouseMove(x, y);
    }

    public bool ClickedButton(KeyCode keycode)
    {
        return false;
    }
}
