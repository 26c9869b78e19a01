/*
 * Runs the compass menu, which lets the player pick a town and jump straight into that town's
 * match-three level. The constructor wires the slide-in tween callbacks and the town buttons. Show
 * reveals town entries 3 up to the playable limit set by SetMaxPlayableTown. A town click goes
 * through CheckSelected to PlaySelectedTown, which hides the window, loads and caches that town's
 * level data, and opens the match-three summary. The _gotoMatch3 flag links that path to Hidden,
 * so closing the compass normally returns to the world map while choosing a town does not.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompassWindow : Window
{
    /// <summary>
    /// Last key passed to SetHoveredToolTip, or empty when no visible town button is under the
    /// pointer, so repeated moves over the same button return early.
    /// </summary>
    private string _lastHoveredButton = string.Empty;
    /// <summary>
    /// Set by PlaySelectedTown and read by Hidden, the tween's hide event, to skip clearing the
    /// fade and notifying the world map; cleared again in both Shown and Hidden.
    /// </summary>
    private bool _gotoMatch3;
    /// <summary>
    /// Highest town number whose button, sprite and label Show makes visible; SetMaxPlayableTown
    /// overwrites it.
    /// </summary>
    private int _maxTown = 3;
    private int _selectedTown = 3;

    /// <summary>
    /// Level data keyed by town number, filled on first use in PlaySelectedTown so each town's data
    /// is loaded only once per window instance.
    /// </summary>
    private Dictionary<int, MatchThreeData> _m3LevelData;

    public CompassWindow()
    {
        _useWrapText = true;
        SetupWindow("CompassWindow");
        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.75f);
        tween._time = 0.5f;
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);
        tween._windowHideEvent = new GMTween.WindowHideEvent(Hidden);
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.COMPASS_MENU;
        AssignButtonFunctions();
        AssignElements();
        _gameObject.SetActive(false);

        _m3LevelData = new Dictionary<int, MatchThreeData>();
    }

    private void AssignElements()
    {
    }

    /// <summary>
    /// Only towns 3 to 9 are bound here, and each key must exist in _buttons or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public override void AssignButtonFunctions()
    {
        _buttons["button_close"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedClose);
        _buttons["button_town3"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown3);
        _buttons["button_town4"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown4);
        _buttons["button_town5"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown5);
        _buttons["button_town6"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown6);
        _buttons["button_town7"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown7);
        _buttons["button_town8"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown8);
        _buttons["button_town9"]._buttonPressedEvent = new Button.ButtonPressEvent(ClickedTown9);
    }

    /// <summary>
    /// A value of 10 is lowered to 9 because Show only has entries below the full town limit; any
    /// other value is stored unchanged, e.g. 10 becomes 9 and 6 stays 6.
    /// </summary>
    public void SetMaxPlayableTown(int town)
    {
        if (town == 10)
        {
            town -= 1;
        }

        _maxTown = town;
    }

    public void ClickedClose()
    {
        Hide();
    }

    /// <summary>
    /// Each ClickedTownN first starts the level through CheckSelected, then SetSelectedTown stores
    /// the same number again and calls ShowToolTip for towns 3 to 10.
    /// </summary>
    public void ClickedTown1()
    {
        CheckSelected(1);
        SetSelectedTown(1);
    }

    public void ClickedTown2()
    {
        CheckSelected(2);
        SetSelectedTown(2);
    }
    public void ClickedTown3()
    {
        CheckSelected(3);
        SetSelectedTown(3);
    }

    public void ClickedTown4()
    {
        CheckSelected(4);
        SetSelectedTown(4);
    }

    public void ClickedTown5()
    {
        CheckSelected(5);
        SetSelectedTown(5);
    }

    public void ClickedTown6()
    {
        CheckSelected(6);
        SetSelectedTown(6);
    }

    public void ClickedTown7()
    {
        CheckSelected(7);
        SetSelectedTown(7);
    }

    public void ClickedTown8()
    {
        CheckSelected(8);
        SetSelectedTown(8);
    }

    public void ClickedTown9()
    {
        CheckSelected(9);
        SetSelectedTown(9);
    }

    public void SetSelectedTown(int town)
    {
        _selectedTown = town;

        if (_selectedTown >= 3 && _selectedTown <= 10)
        {
            ShowToolTip();
        }
    }

    public void CheckSelected(int town)
    {
        _selectedTown = town;

        PlaySelectedTown();
    }

    public void PlaySelectedTown()
    {
        Hide();
        // Set right after Hide so that Hidden, called by the tween when the hide finishes, sees
        // the flag and leaves the black fade and world map alone.
        _gotoMatch3 = true;

        Match3Summary window = (UIManager.GetInstance().GetWindow(UI_Type.MATCH3_SUMMARY) as Match3Summary);

        // ContainsKey guard makes Load run once per town; later clicks reuse the cached goal.
        if(!_m3LevelData.ContainsKey(_selectedTown))
        {
            MatchThreeData matchThreeData = new MatchThreeData();
            matchThreeData.Load(_selectedTown);

            _m3LevelData.Add(_selectedTown, matchThreeData);
        }

        // The profile's score array is indexed directly by town number, so it needs an entry at
        // index _selectedTown.
        window.ShowInMap(
            PlayerDataManager.GetInstance().GetActiveProfile()._townMatch3Scores[_selectedTown],
            _selectedTown,
            _m3LevelData[_selectedTown].goal
            );        
    }

    public void ShowToolTip()
    {
    }

    public override bool MouseUp(float x, float y)
    {
        bool cancelInput = false;

        // Because of the short-circuit, once one button reports a hit the remaining buttons'
        // MouseUp is not called.
        foreach (var key in _buttons.Keys)
        {
            cancelInput = cancelInput || _buttons[key].MouseUp(x, y);
        }

        return cancelInput;
    }

    public override void MouseMove(float x, float y)
    {
        if (_buttons == null)
        {
            return;
        }

        bool changed = false;

        foreach (var key in _buttons.Keys)
        {
            if (_buttons[key].MouseMove(x, y))
            {
                // Only visible buttons whose key contains "town" count as hovered; if none
                // matches, the hover name is reset to empty below.
                if (key.Contains("town") && _buttons[key].IsVisible())
                {
                    SetHoveredToolTip(key);
                    changed = true;
                }
            }
        }

        if (!changed)
        {
            SetHoveredToolTip(string.Empty);
        }
    }
    public override void Show()
    {
        base.Show();

        // The loop starts at 3 and stops before FULL_TOWN_LIMIT; with _maxTown 5, towns 3, 4 and 5
        // are shown and the rest hidden.
        for (int i = 3; i < GlobalVariables.FULL_TOWN_LIMIT; i++)
        {
            bool visible = i <= _maxTown;

            _buttons["button_town" + i].SetVisible(visible);
            _sprites["town" + i].SetVisible(visible);
            _texts["text_town" + i].SetVisible(visible);
        }

        Vector3 MMPos = _gameObject.transform.position;
        // Tutorial windows are placed 10 units below this window's z position, e.g. a window at z
        // 0 gives a tutorial layer at -10.
        float zComp = MMPos.z - 10.0f;
        TutorialManager.GetInstance().SetTutorialWindowLayer(zComp);
    }

    public void SetHoveredToolTip(string buttonName)
    {
        if (_lastHoveredButton == buttonName)
        {
            return;
        }

        _lastHoveredButton = buttonName;

        if (buttonName == string.Empty)
        {
            return;
        }
    }

    public void Shown()
    {
        // Input reaches this layer only when it is hit; it is popped again in Hidden.
        InputManager.GetInstance().PushLayer(eInputLayers.COMPASS_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        RefreshButtonHitboxes();
        _state = WindowState.NORMAL;
        _gotoMatch3 = false;

        ShowToolTip();

        // While tutorial 20 is active, the tutorial manager layer is popped and pushed back on top
        // of the compass layer with exclusive input, so the tutorial keeps control.
        if (TutorialManager.GetInstance().GetCurrentTutorialID() == 20)
        {
            InputManager.GetInstance().PopLayer(eInputLayers.TUTORIALMANAGER);
            InputManager.GetInstance().PushLayer(eInputLayers.TUTORIALMANAGER, TutorialManager.GetInstance(), LayerControl.PROCESS_THIS_LAYER_ONLY);
        }
    }

    public void Hidden()
    {
        InputManager.GetInstance().PopLayer(eInputLayers.COMPASS_LAYER);
        _state = WindowState.HIDDEN;

        if (!_gotoMatch3)
        {
            UIManager.GetInstance().HideBlackFade();

            WorldMapManager.GetInstance().ClosedCompass();
        }

        _gotoMatch3 = false;
    }

    public override void Destroy()
    {
        UnityEngine.Object.Destroy(_gameObject);
    }
}
