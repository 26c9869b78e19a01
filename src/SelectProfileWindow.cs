/*
 * Lets the player pick, create or delete one of up to three save profiles, which are shown in
 * NamePanel children. Show runs SyncNames to fill the panels from PlayerDataManager and mark the
 * active one. A press on a panel moves the selection, and choosing an empty panel leaves for the
 * create-profile window. Select makes the chosen profile active, Back keeps the current one, and
 * both resync LevelManager and close. Delete first makes the profile active, then has
 * ConfirmationWindow run DeleteActiveProfile. _closedEvent fires from Hidden after each slide-out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectProfileWindow : Window
{
    /// <summary>
    /// The panels are named "NamePanel_1" to "NamePanel_3", and the same numbers label the three
    /// delete buttons.
    /// </summary>
    private const int MAX_PROFILE_COUNT = 3;
    /// <summary>
    /// Keyed by panel name; _selectedPanel is always set to one of these keys.
    /// </summary>
    public Dictionary<string, NamePanel> _panels;
    public string _selectedPanel;

    public delegate void ProfileClosedEvent();
    public ProfileClosedEvent _closedEvent;

    public SelectProfileWindow()
    {
        SetupWindow("SelectProfileWindow");

        _panels = new Dictionary<string, NamePanel>();

        GameObject positioning = _gameObject.transform.FindChild("positioning").gameObject;
        for(int i = 1; i <= MAX_PROFILE_COUNT; ++i)
        {
            string profilePanelTag = "NamePanel_" + i;

            // Each panel must exist under the "positioning" child; if it is missing, nameBox is
            // null and construction throws.
            Transform nameBox = positioning.transform.FindChild(profilePanelTag);
            NamePanel panel = nameBox.gameObject.GetComponent<NamePanel>();

            // A 1-based index that matches the name suffix.
            panel._index = i;
            panel.Initialize();

            _panels.Add(profilePanelTag, panel);
        }

        _selectedPanel = "NamePanel_1";
        _panels[_selectedPanel].SetSelected(true);

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.76f);
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.SELECT_PROFILE;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public override void AssignButtonFunctions()
    {
        _buttons["button_back"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedBack);
        _buttons["button_select"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedSelect);
        _buttons["button_delete1"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedDelete1);
        _buttons["button_delete2"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedDelete2);
        _buttons["button_delete3"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedDelete3);
    }

    public void SyncNames()
    {
        // The selection falls back to the first panel when the active profile is not in the player
        // list.
        _selectedPanel = "NamePanel_1";

        string profile = PlayerDataManager.GetInstance().GetActiveProfile()._name;

        var list = PlayerDataManager.GetInstance().GetAllPlayers();
        for (int i = 1; i <= MAX_PROFILE_COUNT; ++i)
        {
            string panelName = "NamePanel_" + i;

            // Example: with two saved players, panels 1 and 2 show their names and panel 3 shows
            // the localized placeholder, marked as having no data.
            if (i - 1 < list.Count)
            {
                _panels[panelName].SetName(list[i - 1]);
                _panels[panelName].SetWithData(true);

                if (profile == list[i - 1])
                {
                    _selectedPanel = panelName;
                    _panels[panelName].SetSelected(true);
                }
                else
                {
                    _panels[panelName].SetSelected(false);
                }
            }
            else
            {
                _panels[panelName].SetName(Language.Get("PLAYER_NAME"));
                _panels[panelName].SetWithData(false);
                _panels[panelName].SetSelected(false);
            }
        }
    }

    public override void Show()
    {
        _gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;
        SyncNames();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Panel selection happens on release. Buttons are tested first, and only if none is hit do the
    /// panels test the position through their MouseDown.
    /// </summary>
    public override bool MouseUp(float x, float y)
    {
        bool hit = false;

        foreach (string key in _buttons.Keys)
        {
            hit = hit || _buttons[key].MouseUp(x, y);
        }

        if (!hit)
        {
            foreach (string key in _panels.Keys)
            {
                bool thisHit = _panels[key].MouseDown(x, y);

                hit = hit || thisHit;

                // Choosing a different panel moves the highlight, and if that panel has no data
                // this window pops its layer and hands over to profile creation at once. Later
                // panels are still tested after a hit.
                if (thisHit && key != _selectedPanel)
                {
                    _panels[_selectedPanel].SetSelected(false);
                    _panels[key].SetSelected(true);

                    _selectedPanel = key;

                    if (!_panels[key]._withData)
                    {
                        InputManager.GetInstance().PopLayer(eInputLayers.PROFILE_LAYER);
                        UIManager.GetInstance().HideThenShow(UI_Type.SELECT_PROFILE, UI_Type.CREATE_PROFILE);
                    }
                }
            }
        }

        return hit;
    }

    /// <summary>
    /// Only reports whether something was pressed; the selection does not change until MouseUp.
    /// </summary>
    public override bool MouseDown(float x, float y)
    {
        bool hit = false;

        foreach (string key in _buttons.Keys)
        {
            hit = hit || _buttons[key].MouseDown(x, y);
        }

        if (!hit)
        {
            foreach (string key in _panels.Keys)
            {
                hit = hit || _panels[key].MouseDown(x, y);
            }
        }

        return hit;
    }

    public override void MouseMove(float x, float y)
    {
        foreach (string key in _buttons.Keys)
        {
            _buttons[key].MouseMove(x, y);
        }

        foreach (string key in _panels.Keys)
        {
            _panels[key].MouseMove(x, y);
        }
    }

    public override bool ClickedButton(KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            ClickedBack();
            return true;
        }

        return false;
    }

    public void ClickedBack()
    {
        // Back keeps whichever profile is active now and still resyncs LevelManager with it.
        LevelManager.GetInstance().SyncPlayerData();
        InputManager.GetInstance().PopLayer(eInputLayers.PROFILE_LAYER);
        Hide();
        UIManager.GetInstance().HideBlackFade();
    }

    public void ClickedSelect()
    {
        // An empty panel shows the placeholder text, so only panels with data change the active
        // profile.
        if (_panels[_selectedPanel]._withData)
        {
            // The profile is identified by the panel's displayed text, so that text must match the
            // stored profile name.
            string profile = _panels[_selectedPanel]._text.text;
            PlayerDataManager.GetInstance().SetActiveProfile(profile);
        }
        LevelManager.GetInstance().SyncPlayerData();
        InputManager.GetInstance().PopLayer(eInputLayers.PROFILE_LAYER);
        Hide();
        UIManager.GetInstance().HideBlackFade();
    }

    public void ClickedDelete()
    {
        string profile = _panels[_selectedPanel]._text.text;

        // Deletion acts on the active profile, so the target is made active first; if
        // SetActiveProfile returns false, nothing else happens.
        if (PlayerDataManager.GetInstance().SetActiveProfile(profile))
        {
            LevelManager.GetInstance().SyncPlayerData();
            ConfirmationWindow window = (ConfirmationWindow)UIManager.GetInstance().GetWindow(UI_Type.CONFIRMATION);
            window._confirmedEvent = new ConfirmationWindow.ConfirmedEvent(DeleteActiveProfile);
            window._confirmType = ConfirmType.DELETE_PROFILE;
            window.SetTexts("CONFIRM_DELETE", "DELETE_PROMPT");

            InputManager.GetInstance().PopLayer(eInputLayers.PROFILE_LAYER);
            UIManager.GetInstance().HideThenShow(UI_Type.SELECT_PROFILE, UI_Type.CONFIRMATION);
        }
    }

    public void ClickedDelete1()
    {
        // Each delete button points _selectedPanel at its own row before deleting, replacing the
        // current selection.
        _selectedPanel = "NamePanel_1";
        ClickedDelete();
    }

    public void ClickedDelete2()
    {
        _selectedPanel = "NamePanel_2";
        ClickedDelete();
    }

    public void ClickedDelete3()
    {
        _selectedPanel = "NamePanel_3";
        ClickedDelete();
    }

    public void DeleteActiveProfile()
    {
        // Reads the profile that ClickedDelete made active.
        string removedProfile = PlayerDataManager.GetInstance().GetActiveProfile()._name;

        bool confirmation = PlayerDataManager.GetInstance().RemoveProfile(removedProfile);
        // If RemoveProfile returns true, Show slides this window in again and resyncs the names;
        // otherwise the create-profile window opens.
        if (confirmation)
        {
            Show();
        }
        else
        {
            UIManager.GetInstance().Show(UI_Type.CREATE_PROFILE);
        }
    }

    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.PROFILE_LAYER, this, LayerControl.PROCESS_THIS_LAYER_ONLY);

        foreach (string key in _buttons.Keys)
        {
            _buttons[key].SetState(ButtonState.NORMAL);
        }

        RefreshButtonHitboxes();
    }

    public void Hidden()
    {
        _state = WindowState.HIDDEN;

        // Runs after every slide-out, whichever button closed the window.
        RunClosedEvent();        
    }

    public void RunClosedEvent()
    {
        if (_closedEvent != null)
        {
            _closedEvent();
        }
    }

    public override void Destroy()
    {
        _panels.Clear();

        GameObject.Destroy(_gameObject);
    }
}
