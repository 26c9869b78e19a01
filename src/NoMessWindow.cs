/*
 * Banner that awards a fixed no-mess bonus. Show builds its text from the no_mess_bonus game
 * constant, and Shown plays a money particle effect at the text, plays a cash sound and adds that
 * same constant to the level score. The score is added in Shown, so each completed show tween
 * awards it once. The window has no buttons and no hide event.
 */
using UnityEngine;

public class NoMessWindow : Window
{
    GMParticles _money = null;

    public NoMessWindow() : base()
    {
        SetupWindow("NoMessWindow");

        GMTween t = _gameObject.GetComponent<GMTween>();
        t.SetupFromBelow( 0.5f );
        t._windowShowEvent = Shown;

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.TOWN_NAME;

        _gameObject.SetActive(false);
    }
    
    public override void AssignButtonFunctions()
    {
        
    }

    public override void Show()
    {
        // Calls while entering or already visible are ignored, so the tween is not restarted.
        if(_state == WindowState.ENTERING || _state == WindowState.NORMAL)
        {
            return;
        }

        if(_gameObject == null)
            return;

        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;

        // The particle effect is created once, on first show, and parented to the window so it
        // moves and is destroyed with it.
        if(_money == null )
        {
            _money = new GMParticles("station2");
            _money._gameObject.transform.parent = _gameObject.transform;
        }

        string bonusStr = GMDataManager.GetInstance().GetGameConstant("no_mess_bonus").ToString("$#,0");
        string nomessStr = Language.Get("NO_MESS");
        // The "(x)" placeholder receives the formatted bonus, e.g. 500 becomes "$500".
        nomessStr = nomessStr.Replace("(x)", bonusStr);
        _texts["text"].SetText(nomessStr);
    }

    public void Shown()
    {
        Vector3 textPos = _texts["text"].gameObject.transform.position;
        // Places the particles at the text, offset by 100 on z.
        textPos.z -= 100;
        _money._gameObject.transform.position = textPos;
        _money.Play();
        
        AppManager.GetInstance().PlaySFX("collectcash", false);
        LevelManager.GetInstance().AddScore( GMDataManager.GetInstance().GetGameConstant("no_mess_bonus"), true);
    }

    public override void Destroy()
    {
        Object.Destroy(_gameObject);
    }
}
