/*
 * Shows the end-of-round result panel for the match-three mode, either right after a round or
 * later from the map. InitializeSummary fills in the panel without showing it, while ShowInMap
 * fills it in and shows it. The button handlers only record the player's choice and start the hide
 * tween; the real follow-up runs in Hidden once the tween ends, branching on _inMap and the
 * recorded flags. Shown pushes the SUMMARY input layer and Hidden pops it, so each show must be
 * matched by a hide. The data_* fields hold what the share button posts.
 */
using UnityEngine;

public class Match3Summary : Window
{
    /// <summary>
    /// PauseMatch3Window reuses this delegate type for its own replay hook.
    /// </summary>
    public delegate void Match3ReplayEvent();
    /// <summary>
    /// Called from Hidden after a round when retry was chosen, so it must be assigned before the
    /// panel closes that way.
    /// </summary>
    public Match3ReplayEvent _OnReplay = null;

    /// <summary>
    /// Set as an opposing pair by ClickedContinue and ClickedRetry, so at most one is true when
    /// Hidden reads them.
    /// </summary>
    bool _retryTriggered = false;
    bool _clickedContinue = false;
    /// <summary>
    /// True only when opened through ShowInMap. It changes what Escape does, which share call is
    /// made and which branch Hidden takes.
    /// </summary>
    bool _inMap = false;
    int _selectedTown = 0;

    /// <summary>
    /// Values passed to the share call. Both setup methods reset data_level to 7.
    /// </summary>
    int data_score = 0;
    int data_townid = 0;
    int data_level = 7;

    public Match3Summary() : base ()
    {
        SetupWindow("Match3Summary");

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.MATCH3_SUMMARY;

        // Slides in from above over 0.25 seconds, and the tween's show and hide events drive Shown
        // and Hidden.
        GMTween t = _gameObject.GetComponent<GMTween>();
        t.SetupFromAbove( 1.76f );
        t._time = 0.25f;
        t._windowShowEvent = Shown;
        t._windowHideEvent = Hidden;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public void InitializeSummary(bool success, MatchThreeEndType endType)
    {
        MatchThreeHud hud = (MatchThreeHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
        // Blocks the HUD's pause menu and hides the HUD for the rest of this round.
        hud.SetMatchThreeEnd();

        // Best score stored for the current town. It is shown as the old record only when the
        // round succeeded and the stored value is positive, so a first win (stored 0) leaves the
        // title text unchanged.
        int oldScore = PlayerDataManager.GetInstance().GetActiveProfile().GetMatchThreeScore(LevelManager.GetInstance()._townID);

        if (success && oldScore > 0)
        {
            // "$#,0" groups thousands after a literal dollar sign, e.g. 12345 becomes "$12,345".
            _texts["text_totaltitle"].SetText( (Language.Get("OLD_RECORD") + " " + oldScore.ToString("$#,0")) );
        }

        int totalScore = LevelManager.GetInstance()._totalScore;
        _texts["text_totalvalue"].SetText( totalScore.ToString("$#,0") );

        _inMap = false;
        data_score = totalScore;
        data_level = 7;
        data_townid = LevelManager.GetInstance()._townID;

        // Any other end type leaves the escape text as it was last set.
        switch (endType)
        {
            case MatchThreeEndType.FINISH_LINE: 
                _texts["text_escapetext"].SetText( Language.Get("ESCAPED_MANIAC") );
                break;
            case MatchThreeEndType.KILL: 
                _texts["text_escapetext"].SetText( Language.Get("BEAT_MANIAC") );
                break;
        }

        GMTween tween = _gameObject.GetComponent<GMTween>();
        // The hide list is cleared first so a sprite kept hidden by an earlier call is not left
        // hidden. Exactly one of the two result sprites is then kept hidden.
        tween.ClearHideList();

        if (success)
        {
            tween.KeepHidden( _sprites["result_failed"].gameObject );
        }
        else
        {
            tween.KeepHidden( _sprites["result_success"].gameObject );
        }
    }

    public void ShowInMap(int score, int townID, MatchThreeEndType endType)
    {
        _inMap = true;
        _selectedTown = townID;
        data_score = score;
        data_level = 7;
        data_townid = townID;

        _texts["text_totalvalue"].SetText( score.ToString("$#,0") );

        switch (endType)
        {
            case MatchThreeEndType.FINISH_LINE: 
                _texts["text_escapetext"].SetText( Language.Get("ESCAPED_MANIAC") );
                break;
            case MatchThreeEndType.KILL: 
                _texts["text_escapetext"].SetText( Language.Get("BEAT_MANIAC") );
                break;
        }
        // In map mode the continue button gets the OK icon and the retry button the cancel icon,
        // matching what Hidden does for each.
        _sprites["button_continue_icon"].SwitchSprite("icon_ok_large");
        _sprites["button_retry_icon"].SwitchSprite("icon_cancel_large");

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.ClearHideList();

        // Here success is inferred from the score: any positive score keeps the failed sprite
        // hidden, and 0 or less keeps the success sprite hidden.
        if (score > 0)
        {
            tween.KeepHidden( _sprites["result_failed"].gameObject );
        }
        else
        {
            tween.KeepHidden( _sprites["result_success"].gameObject );
        }

        Show();
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_continue"]._buttonPressedEvent = ClickedContinue;
        _buttons["button_retry"]._buttonPressedEvent = ClickedRetry;
        _buttons["button_fb"]._buttonPressedEvent = ClickedFacebook;
    }

    public void ClickedContinue()
    {
        // Pops the GRAVEYARDGAME layer before hiding; the retry path leaves that layer in place.
        _clickedContinue = true;
        _retryTriggered = false;
        InputManager.GetInstance().PopLayer(eInputLayers.GRAVEYARDGAME);
        Hide();
    }

    public void ClickedRetry()
    {
        _retryTriggered = true;
        _clickedContinue = false;
        Hide();
    }

    public void ClickedFacebook()
    {
        // Map mode posts the stored score through the old-score variant, and after a round it
        // posts the fresh score. The button is then hidden so the same display posts once.
        if (_inMap)
        {
            FacebookObjectAdapter.Instance.PostOldScoreToWall(data_score, data_level, data_townid);
        }
        else
        {
            FacebookObjectAdapter.Instance.PostScoreToWall(data_score, data_level, data_townid);
        }

        _buttons["button_fb"].SetVisible(false);
    }

    public override bool ClickedButton (KeyCode keycode)
    {
        // Escape takes the cancel-like choice: retry (back to the compass) in map mode, continue
        // after a round. Returning true consumes the key.
        if (keycode == KeyCode.Escape)
        {
            if (_inMap)
            {
                ClickedRetry();
            }
            else
            {
                ClickedContinue();
            }

            return true;
        }

        return false;
    }

    public void Shown()
    {
        if (_inMap)
        {
            UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER2);
        }

        // Exclusive layer mode, so input goes only to this panel while it is open.
        InputManager.GetInstance().PushLayer(eInputLayers.SUMMARY, this, LayerControl.PROCESS_THIS_LAYER_ONLY);
        RefreshButtonHitboxes();

        // The rating trigger fires only when the build is neither the full version nor unlocked.
        if(!GlobalVariables.IS_FULL_VERSION && !GlobalVariables.IS_UNLOCKED)
        {
            LORVOZAFunctions.ActivateTriggerRating();
        }
    }

    public void Hidden()
    {
        // Round-end branch: retry invokes the replay delegate, while continue ends the freemium
        // run or ends the level normally. If neither flag is set, only the black fade is hidden.
        if (!_inMap)
        {
            if (_retryTriggered)
            {
                _OnReplay();
            }

            if (_clickedContinue)
            {
                if(!GlobalVariables.IS_FULL_VERSION && !GlobalVariables.IS_UNLOCKED)
                {
                    LevelManager.GetInstance().EndFreemium();
                }
                else
                {
                    LevelManager.GetInstance().LevelEnded(true);
                }
            }

            UIManager.GetInstance().HideBlackFade();
        }
        else
        {
            // Map branch: OK starts a match-three round in the chosen town, and any other close
            // reopens the compass window.
            if (_clickedContinue)
            {
                LevelManager.GetInstance().GoToMatch3(_selectedTown);
                UIManager.GetInstance().HideBlackFade();
            }
            else
            {
                CompassWindow window = (CompassWindow)UIManager.GetInstance().GetWindow(UI_Type.COMPASS_MENU);
                window.Show();
            }
        }

        // Pops the layer pushed in Shown after the follow-up actions above have run.
        InputManager.GetInstance().PopLayer(eInputLayers.SUMMARY);
    }



    public override void Destroy()
    {
        Object.Destroy(_gameObject);
    }
}
