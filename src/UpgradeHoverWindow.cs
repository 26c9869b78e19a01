/*
 * Shows a hover tooltip for the next upgrade of a station, an assistant or the main character,
 * with a title, a description, a cost, an "insufficient" marker and three effect icons, placed
 * beside the hovered object. Setup, SetupAssistant and SetupBonnie each fill the same text fields
 * and record which target they drew in the cache fields, so a repeated hover over the same target
 * skips the rebuild. Each setup also clears the other targets' cache so that switching targets
 * forces a refresh. HideStationManager and HideBonnie read those fields so that hiding one kind of
 * tooltip leaves the others open. Show and Hide toggle the GameObject directly instead of
 * tweening.
 */
using System;
using UnityEngine;

public class UpgradeHoverWindow : Window
{
    /// <summary>
    /// Set by each setup call; Show reapplies it to the "insufficient" sprite when the window
    /// opens.
    /// </summary>
    private bool _showInsufficient;
    /// <summary>
    /// Guards Show and Hide so they act only on a real change; the base _state field is not updated
    /// by this class's Show or Hide.
    /// </summary>
    private bool _showing;
    /// <summary>
    /// True while the main character's upgrade is displayed; it makes HideStationManager return
    /// early and forces Setup(Station) to rebuild.
    /// </summary>
    private bool _showingBonnieData = false;

    //Used to cache the last hovered station
    private int _lastStationId = -1;
    private int _lastStationLevel = -1;
    private int _lastStationNumber = -1;
    /// <summary>
    /// -1 means no assistant tooltip is cached; HideStationManager and SetupAssistant test against
    /// it.
    /// </summary>
    private int _lastAssistantId = -1;

    /// <summary>
    /// Starts hidden and inactive; in debug mode the window gets a fixed position and a
    /// hit-testable background so MouseDown can close it.
    /// </summary>
    public UpgradeHoverWindow() : base()
    {
        SetupWindow("UpgradeHoverWindow");
        _state = WindowState.HIDDEN;
        _uiType = UI_Type.UPGRADE_HOVER;
        _gameObject.SetActive(false);

        //Special debug mode stuff
        if (UIManager.GetInstance().DebugMode)
        {
            // Same origin position with z of -300 that SetupStationDebugMode uses.
            Vector3 v = new Vector3(0.0f, 0.0f, -300.0f);
            _gameObject.transform.position = v;
            _sprites["bg"].SetHitBox();
        }
    }

    public override void AssignButtonFunctions()
    {
    }

    /// <summary>
    /// Acts only in debug mode: a click on the background undoes what Show did (pops the
    /// confirmation layer), hides the black fade and closes the window. Returning false outside
    /// debug mode lets the click pass on to other layers.
    /// </summary>
    public override bool MouseDown(float x, float y)
    {
        if (UIManager.GetInstance().DebugMode)
        {
            bool tempResult = _sprites["bg"].HitTest(x, y);
            if (tempResult)
            {
                InputManager.GetInstance().PopLayer(eInputLayers.CONFIRMATION_LAYER);
                UIManager.GetInstance().HideBlackFade();
                Hide();
            }
            return tempResult;
        }
        return false;
    }

    /// <summary>
    /// Overrides the tweened base Show: the window appears at once and plays "queue" instead of
    /// "windowopen". A second call while already showing returns early, so the sound does not
    /// repeat on every hover frame.
    /// </summary>
    public override void Show()
    {
        if (_showing)
        {
            return;
        }

        _gameObject.SetActive(true);
        _showing = true;

        // Reapplies the flag computed by the most recent setup call.
        _sprites["insufficient"].SetVisible(_showInsufficient);

        AppManager.GetInstance().PlaySFX("queue", false);

        if (UIManager.GetInstance().DebugMode)
        {
            // Paired with the PopLayer in MouseDown, which is the only place this layer is removed
            // here.
            InputManager.GetInstance().PushLayer(eInputLayers.CONFIRMATION_LAYER, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        }
    }


    /// <summary>
    /// Declares a new Hide over the non-virtual Window.Hide, so a call made through a Window-typed
    /// reference runs the base tween version instead. Only the main-character flag is cleared; the
    /// station and assistant cache stays, so showing the same station again skips its rebuild in
    /// Setup.
    /// </summary>
    public void Hide()
    {
        if (!_showing)
        {
            return;
        }

        _gameObject.SetActive(false);
        _showing = false;
        _showingBonnieData = false;
    }

    /// <summary>
    /// Closes the tooltip only when it holds station data; if an assistant (id not -1) or the main
    /// character is displayed, the call does nothing.
    /// </summary>
    public void HideStationManager()
    {
        if (_lastAssistantId != -1)
        {
            return;
        }
        if (_showingBonnieData)
        {
            return;
        }
        Hide();
    }

    /// <summary>
    /// Counterpart of HideStationManager: closes the tooltip only when it holds main-character
    /// data.
    /// </summary>
    public void HideBonnie()
    {
        if (_showingBonnieData)
        {
            Hide();
        }
    }

    public void Setup(Station st)
    {
        //If we haven't changed stations, no reason to setup the data again, stop here
        if (_lastStationId == st._ID && _lastStationLevel == st._dataSaved._upgradeLevel &&
            _lastStationNumber == st._stationNumber &&
            !_showingBonnieData)
        {
            return;
        }

        // Reached when the station id, level or number differs, or when main-character data was
        // shown, since that data overwrote the shared text fields. Setup does not call Show; the
        // caller opens the window.
        _showingBonnieData = false;
        _lastAssistantId = -1;
        _lastStationId = st._ID;
        _lastStationLevel = st._dataSaved._upgradeLevel;
        _lastStationNumber = st._stationNumber;

        _showInsufficient = !st.IsUpgradeAffordable();
        _sprites["insufficient"].SetVisible(_showInsufficient);

        string titleString = string.Empty;
        // A level of 0 or below means the station is not owned yet, so the purchase title is used.
        if (st._dataSaved._upgradeLevel <= 0)
        {
            titleString = Language.Get("PURCHASE_STATION");
        }
        else
        {
            titleString = Language.Get("STATION_UPGRADE");
        }

        _texts["text_title"].SetText(titleString);
        // The key names the next level, e.g. station ID 3 at level 1 looks up "STATION3_2_HOVER".
        _texts["text_description"].WrapTextFromBounds(Language.Get("STATION" + st._ID + "_" + (st._dataSaved._upgradeLevel + 1) + "_HOVER"));

        StationUpgradeData usData = st.GetStationUpgradeData();
        // The base cost is scaled by the profile's modifier, e.g. 1250 × 0.8 = 1000, which "$#,0"
        // formats as "$1,000" with no decimals.
        float price = usData._cost * PlayerDataManager.GetInstance().GetActiveProfile().GetUpgradePriceModifier();
        _texts["text_cost"].SetText(price.ToString("$#,0"));

        // Freezer and casket stations hide the icons by alpha, but SetupUpgradeIcons still
        // recolours them.
        SetIconsVisible(!(st.IsFreezer() || st.IsCasket()));
        SetupUpgradeIcons(usData);

        Vector3 stPos = st._gameObject.transform.localPosition;
        AdjustPosition(stPos);
    }

    /// <summary>
    /// Unlike Setup, level here is the displayed level itself and is clamped to 4, and level 1 or
    /// below gets the purchase title. The cost is not scaled by the profile modifier, the cache
    /// fields and icon visibility are left untouched, and the window is placed at a fixed spot.
    /// </summary>
    public void SetupStationDebugMode(int stationID, int level)
    {
        _sprites["insufficient"].SetVisible(false);

        if (level > 4)
        {
            level = 4;
        }

        string titleString = string.Empty;
        if (level <= 1)
        {
            titleString = Language.Get("PURCHASE_STATION");
        }
        else
        {
            titleString = Language.Get("STATION_UPGRADE");
        }

        _texts["text_title"].SetText(titleString);
        _texts["text_description"].WrapTextFromBounds(Language.Get("STATION" + stationID + "_" + level + "_HOVER"));

        StationUpgradeData usData = UpgradeManager.GetInstance().GetStationUpgradeData(stationID, level);
        _texts["text_cost"].SetText(usData._cost.ToString("$#,0"));

        SetupUpgradeIcons(usData);

        Vector3 tempPos = Vector3.zero;
        tempPos.z = -300.0f;
        _gameObject.transform.localPosition = tempPos;
    }

    /// <summary>
    /// A null argument means nothing is hovered: the window closes only if it was showing an
    /// assistant, leaving station and main-character tooltips open. A non-upgradeable assistant or
    /// the one already shown leaves everything unchanged.
    /// </summary>
    public void SetupAssistant(Assistant asst)
    {
        //If we aren't hovering over an assistant, hide the window
        if (asst == null)
        {
            if (_lastAssistantId != -1)
            {
                Hide();
                _lastAssistantId = -1;
            }
            return;
        }

        if (!asst.IsUpgradeable())
        {
            return;
        }

        if (_lastAssistantId == asst._data._ID)
        {
            return;
        }

        // No tooltip while the assistant collection window is entering or fully open. The cast
        // throws if the window registered under that type is another class.
        Window window = UIManager.GetInstance().GetWindow(UI_Type.ASSISTANT_WINDOW);
        if (window != null)
        {
            AssistantCollectionWindow awindow = (AssistantCollectionWindow)window;
            if (awindow._state == WindowState.ENTERING || awindow._state == WindowState.NORMAL)
            {
                return;
            }
        }

        // Clearing the station cache makes the next Setup(Station) rebuild even for the same
        // station it showed before.
        _showingBonnieData = false;
        _lastStationId = -1;
        _lastStationLevel = -1;
        _lastStationNumber = -1;
        _lastAssistantId = asst._data._ID;

        _texts["text_title"].SetText(Language.Get("ASSISTANT_UPGRADE"));
        _texts["text_description"].WrapText(Language.Get("ASSISTANT_UPGRADE_HOVER"));

        AssistantUpgradeData usData = UpgradeManager.GetInstance().GetAssistantData(asst._data._ID);
        _texts["text_cost"].SetText(usData._cost.ToString("$#,0"));

        // Strictly greater: with cost 500 and money 500 the marker stays hidden.
        _showInsufficient = usData._cost > PlayerDataManager.GetInstance().GetActiveProfile()._money;
        _sprites["insufficient"].SetVisible(_showInsufficient);

        // Assistant upgrades use no effect icons.
        SetIconsVisible(false);

        Vector3 stPos = asst._gameObject.transform.localPosition;
        AdjustPosition(stPos);

        Show();
    }

    /// <summary>
    /// Returns early if main-character data is already shown or no upgrade is allowed. The
    /// displayed level is one past the current one, e.g. level 2 looks up "BONNIE_HOVER_3".
    /// </summary>
    public void SetupBonnie()
    {
        if (_showingBonnieData)
        {
            return;
        }

        MainCharacter mainChar = Singleton.GetInstance()._mainCharacter;
        if (!mainChar.AllowUpgrade())
        {
            return;
        }

        int displayedLevel = mainChar._currentLevel + 1;

        _texts["text_title"].SetText(Language.Get("BONNIE_UPGRADE"));
        _texts["text_description"].SetText(Language.Get("BONNIE_HOVER_" + displayedLevel.ToString()));
        _texts["text_cost"].SetText(mainChar._upgradeData._cost.ToString("$#,0"));

        _showInsufficient = mainChar._upgradeData._cost > PlayerDataManager.GetInstance().GetActiveProfile()._money;
        _sprites["insufficient"].SetVisible(_showInsufficient);

        _showingBonnieData = true;
        _lastStationId = -1;
        _lastStationLevel = -1;
        _lastStationNumber = -1;

        // Uses the world position, where the station and assistant setups use localPosition.
        Vector3 stPos = mainChar._gameObject.transform.position;
        AdjustPosition(stPos);

        SetIconsVisible(false);

        Show();
    }
    /// <summary>
    /// Each icon is drawn white when its effect value is at least 1.0 and near-black otherwise,
    /// e.g. a TASK_RATE of 0.5 leaves "taskrate" dark.
    /// </summary>
    private void SetupUpgradeIcons(StationUpgradeData suData)
    {
        Color clearColor = new Color(0.05f, 0.05f, 0.05f);
        Color goldColor = new Color(1.0f, 1.0f, 1.0f);

        //Set the icons
        if (suData._upgradeEffects[UpgradeEffect.PATIENCE_RATE] >= 1.0f)
        {
            _sprites["patiencerate"].SetColor(goldColor);
        }
        else
        {
            _sprites["patiencerate"].SetColor(clearColor);
        }

        if (suData._upgradeEffects[UpgradeEffect.TASK_RATE] >= 1.0f)
        {
            _sprites["taskrate"].SetColor(goldColor);
        }
        else
        {
            _sprites["taskrate"].SetColor(clearColor);
        }

        if (suData._upgradeEffects[UpgradeEffect.ADD_PATIENCE] >= 1.0f)
        {
            _sprites["addpatience"].SetColor(goldColor);
        }
        else
        {
            _sprites["addpatience"].SetColor(clearColor);
        }
    }

    /// <summary>
    /// Hides or shows by alpha rather than by visibility, so the icons keep whatever colour
    /// SetupUpgradeIcons gave them.
    /// </summary>
    private void SetIconsVisible(bool visible)
    {
        float alpha = visible ? 1.0f : 0.0f;

        _sprites["patiencerate"].SetAlpha(alpha);
        _sprites["taskrate"].SetAlpha(alpha);
        _sprites["addpatience"].SetAlpha(alpha);
    }

    /// <summary>
    /// Flips the tooltip to the other side of the target near the screen edge. If the target's
    /// screen x is at or beyond 70% of SCREENWIDTH it goes 0.35 to the left, otherwise 0.35 to the
    /// right; e.g. with a width of 1000, x 800 ≥ 700 gives pos.x - 0.35. Past 70% of SCREENHEIGHT y
    /// is lowered by 0.15, otherwise raised by 0.35. z keeps the window's current value.
    /// </summary>
    private void AdjustPosition(Vector3 pos)
    {
        Vector2 clickPos = ScreenUtils.WorldToScreen(pos);

        Vector3 newPos = _gameObject.transform.localPosition;

        if (clickPos.x >= 0.7f * GlobalVariables.SCREENWIDTH)
        {
            newPos.x = pos.x - 0.35f;
        }
        else
        {
            newPos.x = pos.x + 0.35f;
        }

        if (clickPos.y >= 0.7f * GlobalVariables.SCREENHEIGHT)
        {
            newPos.y = pos.y - 0.15f;
        }
        else
        {
            newPos.y = pos.y + 0.35f;
        }

        _gameObject.transform.localPosition = newPos;
    }

    public override void Destroy()
    {
        UnityEngine.Object.Destroy(_gameObject);
    }
}
