/*
 * In-game HUD for the match-three mode. It owns the pause button and Escape handling, and it hides
 * itself when the round ends. After SetMatchThreeEnd runs, pause requests are ignored for this
 * instance. Shown pushes the INGAME_HUD layer, and both ways of leaving for another window pop it
 * only when HideThenShow reports success.
 */
using UnityEngine;

public class MatchThreeHud : Window
{
	/// <summary>
	/// Set by SetMatchThreeEnd and never cleared in this class.
	/// </summary>
	bool _matchThreeEnded;

	public MatchThreeHud () : base()
    {
		SetupWindow("MatchThreeHud");
        GMTween t = _gameObject.GetComponent<GMTween>();
        t.SetupFromBelow( 0.3f );
        t._time = 0.3f;
        t._windowShowEvent = Shown;

        _state = WindowState.HIDDEN;
		_uiType = UI_Type.HUD;
		
		_matchThreeEnded = false;

		AssignButtonFunctions();
	}
	
	public override void AssignButtonFunctions()
    {
		_buttons["button_pause"]._buttonPressedEvent = ShowPauseMenu;
	}

	public void ShowPauseMenu()
    {
		if (_matchThreeEnded)
        {
			return;
		}

        // All side effects depend on the swap succeeding. If the pause menu cannot be shown, the
        // game is not paused and the HUD layer stays.
        bool shown = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.PAUSE_MENU);

        if (shown)
        {
            InputManager.GetInstance().PopLayer( eInputLayers.INGAME_HUD );
            Singleton.GetInstance().GlobalPause();
            UIManager.GetInstance().ShowBlackFade();
            UIManager.GetInstance().SetBlackLayer( GlobalVariables.BLACK_LAYER2 );
        }
	}
	
	public void ShowSummary()
    {
		// On failure the HUD stays visible with its layer intact, and only a log line is written.
		bool showed = UIManager.GetInstance().HideThenShow(UI_Type.HUD, UI_Type.MATCH3_SUMMARY);

		if (showed)
        {
            InputManager.GetInstance().PopLayer( eInputLayers.INGAME_HUD );
            Hide();
		}
        else
        {
			Debug.Log("CANNOT SHOW MATCH THREE SUMMARY");
		}
	}

    public override bool ClickedButton (KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            ShowPauseMenu();
            return true;
        }

        return false;
    }

    public void Shown()
    {
        // Unlike the summary panel's exclusive mode, this uses the if-hit mode.
        InputManager.GetInstance().PushLayer(eInputLayers.INGAME_HUD, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        RefreshButtonHitboxes();
        UIManager.GetInstance().SetBlackLayer( GlobalVariables.BLACK_LAYER );
        UIManager.GetInstance().HideBlackFade();
    }

    /// <summary>
    /// Escape is polled here and also arrives through ClickedButton; both call ShowPauseMenu.
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ShowPauseMenu();
        }
    }

	public void SetMatchThreeEnd()
    {
		_matchThreeEnded = true;
        Hide();
	}
	
	public override void Destroy()
    {
		Object.Destroy (_gameObject);
	}
}
