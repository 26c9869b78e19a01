/*
 * Pause menu variant for the match-three mode, built on PauseWindow. Menu, map and retry each set
 * the shared confirmation window's callback, type and text keys, then swap the pause menu for it,
 * so the chosen action runs only when the player confirms. Resume hides the menu and the fade,
 * pops the pause layer and resumes the game. Confirmed restart resumes first, then invokes
 * _OnReplay if one is set. Leaving for the map or the main menu pops GRAVEYARDGAME before ending
 * the level.
 */
using UnityEngine;

public class PauseMatch3Window : PauseWindow
{
    /// <summary>
    /// Optional replay hook; when it is null, a restart only resumes play.
    /// </summary>
    public Match3Summary.Match3ReplayEvent _OnReplay = null;
    public PauseMatch3Window() : base (false) 
    {
        
    }
    
    public override void ClickedMenu()
    {
        ConfirmationWindow confirmWindow = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
        
        confirmWindow._confirmedEvent = OnMainMenu;
        confirmWindow._confirmType = ConfirmType.PAUSE_MAINMENU;
        confirmWindow.SetTexts("CONFIRM_EXIT", "GAMELEAVE_PROMPT");
        
        // The result of HideThenShow is ignored here, unlike in ClickedOptions.
        UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.CONFIRMATION);
    }
    
    public override void ClickedResume()
    {
        Hide();
        UIManager.GetInstance().HideBlackFade();
        InputManager.GetInstance().PopLayer( eInputLayers.PAUSE_MENU_LAYER );
        Singleton.GetInstance().GlobalResume();
    }
    
    public override void ClickedOptions()
    {
        bool show = UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.OPTIONS_MENU);
        if (show)
        {
            InputManager.GetInstance().PopLayer( eInputLayers.PAUSE_MENU_LAYER );
        }
    }
    
    public override void ClickedMap()
    {
        ConfirmationWindow confirmWindow = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
        
        confirmWindow._confirmedEvent = OnMap;
        confirmWindow._confirmType = ConfirmType.PAUSE_MAP;
        confirmWindow.SetTexts("CONFIRM_EXIT", "GAMELEAVE_PROMPT");
        
        UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.CONFIRMATION);
    }

    public override void ClickedRetry()
    {
        ConfirmationWindow confirmWindow = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
        
        confirmWindow._confirmedEvent = RestartLevel;
        confirmWindow._confirmType = ConfirmType.RETRY_LEVEL;
        confirmWindow.SetTexts("CONFIRM_RETRY", "RETRY_PROMPT");
        
        UIManager.GetInstance().HideThenShow(UI_Type.PAUSE_MENU, UI_Type.CONFIRMATION);
    }

    public void RestartLevel()
    {
        // Resumes first so the pause is lifted and the pause layer popped before the replay runs.
        ClickedResume();

        if (_OnReplay != null)
        {
            _OnReplay();
        }
    }
    
    public void OnMap()
    {
        InputManager.GetInstance().PopLayer(eInputLayers.GRAVEYARDGAME);
        LevelManager.GetInstance().LevelEnded(true);
    }
    
    public void OnMainMenu()
    {
        InputManager.GetInstance().PopLayer(eInputLayers.GRAVEYARDGAME);
        LevelManager.GetInstance().LevelEndToMainMenu();
    }

    public override bool ClickedButton(KeyCode keycode)
    {
        // Escape resumes play instead of opening a confirmation.
        if(keycode == KeyCode.Escape)
        {
            ClickedResume();
            return true;
        }

        return false;
    }
}
