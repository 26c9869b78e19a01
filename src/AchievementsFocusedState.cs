/*
 * Runs the achievements screen's focused view through the shared PostcardsManager singleton. Start
 * caches the manager and shows the focused sprites, and Update forwards each frame's work. Mouse
 * input goes to the Focused* handlers, and both press handlers return false.
 */
using UnityEngine;

public class AchievementsFocusedState : AchievementsUpdateState
{
    private PostcardsManager _postcardsManager;

    public void Start()
    {
        if(_postcardsManager == null)
        {
            _postcardsManager = PostcardsManager.GetInstance();
        }
        _postcardsManager.SetFocusedSpritesVisible(true);
    }
	
	public void Update()
    {
        _postcardsManager.Update();
    }

    public bool MouseDown(float x, float y)
    {
        _postcardsManager.FocusedMouseDown(x, y);
        return false;
    }

    public bool MouseUp(float x, float y)
    {
        _postcardsManager.FocusedMouseUp(x, y);
        return false;
    }

    public void MouseMove(float x, float y)
    {
        _postcardsManager.FocusedMouseMove(x, y);
    }

    public void Destroy()
    {
        _postcardsManager = null;
    }
}
