/*
 * A small panel that shows the active profile's name and slides in from above. A press on its
 * background swaps it for the profile selection window and shows the black fade. The tween's show
 * callback moves the panel from ENTERING to NORMAL, and IsPresent reports that settled state.
 */
using UnityEngine;

public class ProfilePanel : Window
{
    private GMSprite _bgsprite;

    public ProfilePanel()
    {
        SetupWindow("ProfilePanel");

        _bgsprite = _gameObject.GetComponent<GMSprite>();
        _bgsprite.SetHitBox();

        GMTween tween = _gameObject.GetComponent<GMTween>();
        // The panel's tween is shorter than that of the full windows.
        tween.SetupFromAbove(0.5f);
        tween._time = 0.5f;
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.PROFILE_PANEL;
    }

    public override void AssignButtonFunctions()
    {
    }

    public override void Show()
    {
        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;

        string name = PlayerDataManager.GetInstance().GetActiveProfile()._name;
        // The default profile name and the localized placeholder name are both shown as empty
        // text.
        if (name == GlobalVariables.DEFAULT_PROFILE || name == Language.Get("PLAYER_NAME"))
        {
            name = string.Empty;
        }

        _texts["text_player"].SetTextScaled(name);
        UIManager.GetInstance().HideBlackFade();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Shown()
    {
        _state = WindowState.NORMAL;
    }

    /// <summary>
    /// True only after the slide-in has finished, not while the panel is ENTERING.
    /// </summary>
    public bool IsPresent()
    {
        return _state == WindowState.NORMAL;
    }

    public bool MouseDown(float x, float y)
    {
        // The whole background sprite acts as a single button.
        if (_bgsprite.HitTest(x, y))
        {
            UIManager.GetInstance().HideThenShow(UI_Type.PROFILE_PANEL, UI_Type.SELECT_PROFILE);
            UIManager.GetInstance().ShowBlackFade();
            return true;
        }

        return false;
    }

    public override void Destroy()
    {
        GameObject.Destroy(_gameObject);
    }
}
