/*
 * Runs the achievements screen's unfocused view through the PostcardsManager singleton. Start
 * caches the manager and hides the focused sprites. Update and mouse events go to the normal
 * handlers, and only MouseDown reports true to its caller.
 */
using UnityEngine;

public class AchievementsNormalState : AchievementsUpdateState
{
    private PostcardsManager _postcardsManager;

    public void Start()
    {
        if(_postcardsManager == null)
        {
            _postcardsManager = PostcardsManager.GetInstance();
        }
        _postcardsManager.SetFocusedSpritesVisible(false);
    }
	
	public void Update()
    {
        _postcardsManager.Update();
    }

    public bool MouseDown(float x, float y)
    {
        _postcardsManager.MouseDown(x, y);
        return true;
    }

    public bool MouseUp(float x, float y)
    {
        _postcardsManager.MouseUp(x, y);
        return false;
    }

    public void MouseMove(float x, float y)
    {
        _postcardsManager.MouseMove(x, y);
    }

    public void Destroy()
    {
        _postcardsManager = null;
    }
}
