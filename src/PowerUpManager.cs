/*
 * Runs the three in-level power-ups, chamomile, pill and weight, whose buttons are existing
 * children of the interior background. LoadPowerUps creates a root object, CreateButtons unlocks
 * each button by comparing the town ID with a per-power-up minimum town constant and records the
 * unlocked types, and CreateEffects builds the shared animation, timer, particles and overlay
 * under that root. Input arrives through MouseDown, MouseUp and MouseMove; a pressed button opens
 * the power-ups window, and the Clicked methods hide a button, apply its effect to the zombies and
 * fire sound and achievement triggers. Reset drops references and destroys the root so
 * LoadPowerUps can rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpManager
{
    #region PRIVATE_MEMBER_VARS
    /// <summary>
    /// Button components taken from the background's powerup_1, powerup_2 and powerup_3 children by
    /// CreateButtons.
    /// </summary>
    private Button _chamomile;
    private Button _pill;
    private Button _weight;

    /// <summary>
    /// Whether each power-up can still be used: set from the town unlock in CreateButtons, cleared
    /// when it is clicked, and checked before any input is routed to its button.
    /// </summary>
    private bool _showChamomile;
    private bool _showPill;
    private bool _showWeight;

    /// <summary>
    /// FunerariaPowerUpType values, stored as ints, unlocked by town in CreateButtons; clicking a
    /// power-up does not remove it from this list.
    /// </summary>
    private List<int> _allowablePowerups;

    private GameObject _gameObject;

    /// <summary>
    /// One animation shared by the weight and pill effects, so each effect sets its position and
    /// scale before playing.
    /// </summary>
    private SpriterAnimatedSprite _spriterAnimation;

    /// <summary>
    /// Timer that delays the weight impact; its callback is assigned on each use.
    /// </summary>
    private ScheduledEvent _scheduledEvent;

    private GMParticles _chamomileParticles;
    private GMParticles _pillParticles;
    private GMParticles _weightParticles;

    private OverlayFade _overlay;

    private PowerupsWindow _powerUpWindow;

    /// <summary>
    /// Hover texts; they hold these plain defaults until CreateText loads the localized strings.
    /// </summary>
    private string _stringChamomile = "chamomile";
    private string _stringPill = "pill";
    private string _stringWeight = "weight";
    /// <summary>
    /// Text of the button hovered in MouseMove; emptied on each LoadPowerUps.
    /// </summary>
    private string _textString = string.Empty;
    #endregion

    #region INSTANCE
    static PowerUpManager SINGLE_INSTANCE = null;

    /// <summary>
    /// Creates the single instance on the first call.
    /// </summary>
    public static PowerUpManager GetInstance()
    {
        if(SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new PowerUpManager();
        }

        return SINGLE_INSTANCE;
    }
    #endregion

    #region PUBLIC_FUNCTIONS
    /// <summary>
    /// Does nothing while a root object exists, so it builds once per Reset cycle. CreateButtons
    /// sets the flags and allowed list, and CreateEffects parents everything under the root made
    /// here.
    /// </summary>
    public void LoadPowerUps()
    {
        if(_gameObject != null)
        {
            return;
        }
        _textString = string.Empty;

        _gameObject = new GameObject();
        _gameObject.name = "PowerUpManager";

        CreateButtons();
        CreateEffects();

        InteriorBackground.GetInstance().CreateBGMover();
    }

    /// <summary>
    /// Each call creates and registers two new windows; only the power-ups window is kept, and the
    /// description window is found later through UIManager.
    /// </summary>
    public void LoadPowerupWindows()
    {
        PowerDescWindow window = new PowerDescWindow();
        UIManager.GetInstance().AddWindow(window);

        _powerUpWindow = new PowerupsWindow();
        UIManager.GetInstance().AddWindow(_powerUpWindow);
    }

    /// <summary>
    /// Hides a window only while it is entering or fully shown, so windows already hidden or on
    /// their way out are left alone.
    /// </summary>
    public void HideWindows()
    {
        if (_powerUpWindow != null)
        {
            if (_powerUpWindow._state == WindowState.ENTERING || _powerUpWindow._state == WindowState.NORMAL)
            {
                _powerUpWindow.Hide();
            }
        }

        Window powerdesc = UIManager.GetInstance().GetWindow(UI_Type.POWERDESC_WINDOW);
        if (powerdesc != null)
        {
            if (powerdesc._state == WindowState.ENTERING || powerdesc._state == WindowState.NORMAL)
            {
                powerdesc.Hide();
            }
        }
    }

    /// <summary>
    /// Requires the root from LoadPowerUps. The particles start stopped and are played by the
    /// matching effect; the overlay is tinted and started only by the chamomile effect.
    /// </summary>
    public void CreateEffects()
    {
        _spriterAnimation = new SpriterAnimatedSprite("powerups");
        _spriterAnimation._gameObject.transform.position = new Vector3(0f, -0.6f, -GlobalVariables.BUBBLE_LAYER);
        _spriterAnimation._gameObject.transform.parent = _gameObject.transform;

        GameObject empty_go = new GameObject();
        empty_go.name = "powerup_schedEvent";
        empty_go.transform.parent = _gameObject.transform;
        _scheduledEvent = empty_go.AddComponent<ScheduledEvent>();

        _chamomileParticles = new GMParticles("chamomile2");
        _chamomileParticles._gameObject.transform.parent = _gameObject.transform;
        _chamomileParticles.Stop();

        _pillParticles = new GMParticles("gramophone_notes");
        _pillParticles._gameObject.transform.parent = _gameObject.transform;
        _pillParticles.Stop();

        _weightParticles = new GMParticles("weight_debris");
        _weightParticles._gameObject.transform.parent = _gameObject.transform;
        _weightParticles.Stop();

        GameObject overlay_go = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/whiteoverlay"));
        overlay_go.transform.parent = _gameObject.transform;

        _overlay = overlay_go.AddComponent<OverlayFade>();
    }

    /// <summary>
    /// Expects the background to have the three powerup children, each carrying a Button. A
    /// power-up unlocks when the town ID is at least its minimum; e.g. with a minimum of 3, towns 3
    /// and above show the button while town 2 hides it. Only unlocked buttons get the menu callback
    /// and enter the allowed list, in the order chamomile, pill, weight.
    /// </summary>
    public void CreateButtons()
    {
        // get children
        GameObject chamomileObject = InteriorBackground.GetInstance().GetChildObject("powerup_1");
        GameObject pillObject = InteriorBackground.GetInstance().GetChildObject("powerup_2");
        GameObject weightObject = InteriorBackground.GetInstance().GetChildObject("powerup_3");

        // get the button component for each powerup
        _chamomile = chamomileObject.GetComponent<Button>();
        _pill = pillObject.GetComponent<Button>();
        _weight = weightObject.GetComponent<Button>();
        _chamomile.InitializeFromPrefab();
        _pill.InitializeFromPrefab();
        _weight.InitializeFromPrefab();
        _chamomile.SetHitIncrease();
        _pill.SetHitIncrease();
        _weight.SetHitIncrease();

        // get the town requirement
        int chamomileTown = GMDataManager.GetInstance().GetGameConstant("chamomile_mintown");
        int pillTown = GMDataManager.GetInstance().GetGameConstant("gramophone_mintown");
        int weightTown = GMDataManager.GetInstance().GetGameConstant("weight_mintown");

        // get the town ID
        int townID = LevelManager.GetInstance()._townID;
        _showChamomile = townID >=  chamomileTown ? true : false;
        _showPill = townID >= pillTown ? true : false;
        _showWeight = townID >= weightTown ? true : false;
        _chamomile.SetVisible(_showChamomile);
        _pill.SetVisible(_showPill);
        _weight.SetVisible(_showWeight);

        // creation of the powerups list
        _allowablePowerups = new List<int>();

        if(_showChamomile == true)
        {
            _chamomile._buttonPressedEvent = ShowPowerupMenu;
            _allowablePowerups.Add((int)FunerariaPowerUpType.CHAMOMILE);
        }

        if(_showPill == true)
        {
            _pill._buttonPressedEvent = ShowPowerupMenu;
            _allowablePowerups.Add((int)FunerariaPowerUpType.PILL);
        }

        if(_showWeight == true)
        {
            _weight._buttonPressedEvent = ShowPowerupMenu;
            _allowablePowerups.Add((int)FunerariaPowerUpType.WEIGHT);
        }

        _chamomile.SetText(string.Empty);
        _pill.SetText(string.Empty);
        _weight.SetText(string.Empty);
    }

    /// <summary>
    /// Replaces the field defaults with localized hover texts; MouseMove uses whichever values are
    /// current.
    /// </summary>
    public void CreateText()
    {
        _stringChamomile = Language.Get("CHAMOMILE_HOVER");
        _stringPill = Language.Get("PILL_HOVER");
        _stringWeight = Language.Get("WEIGHT_HOVER");
    }

    #region GET_SET
    public bool ShowChamomile
    {
        get
        {
            return _showChamomile;
        }

        set
        {
            _showChamomile = value;
        }
    }

    public bool ShowPill
    {
        get
        {
            return _showPill;
        }

        set
        {
            _showPill = value;
        }
    }

    public bool ShowWeight
    {
        get
        {
            return _showWeight;
        }

        set
        {
            _showWeight = value;
        }
    }
    #endregion // GET_SET

    /// <summary>
    /// Buttons are tried in the order chamomile, pill, weight, and hidden ones are skipped; the
    /// first one that handles the press stops the search and makes this return true.
    /// </summary>
    public bool MouseDown(float x, float y)
    {
        if(_showChamomile == true && _chamomile.MouseDown(x, y) == true)
        {
            return true;
        }
        if(_showPill == true && _pill.MouseDown(x, y) == true)
        {
            return true;
        }
        if(_showWeight == true && _weight.MouseDown(x, y) == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same order and early return as MouseDown.
    /// </summary>
    public bool MouseUp(float x, float y)
    {
        if(_showChamomile == true && _chamomile.MouseUp(x, y) == true)
        {
            
            return true;
        }
        if(_showPill == true && _pill.MouseUp(x, y) == true)
        {
            return true;
        }
        if(_showWeight == true && _weight.MouseUp(x, y) == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// All three buttons are tested without stopping, so when more than one reports a hover, the
    /// later one in the order chamomile, pill, weight sets the hover text.
    /// </summary>
    public void MouseMove(float x, float y)
    {
        bool animate = false;
        string prevTextString = _textString;
        Vector3 pos = Vector3.zero;

        if (_showChamomile == true && _chamomile.MouseMove(x, y) == true)
        {
            _textString = _stringChamomile;
            animate = true;
            pos = _chamomile.GetGameObject().transform.position;
        }
        if (_showPill == true && _pill.MouseMove(x, y) == true)
        {
            _textString = _stringPill;
            animate = true;
            pos = _pill.GetGameObject().transform.position;
        }
        if (_showWeight == true && _weight.MouseMove(x, y) == true)
        {
            _textString = _stringWeight;
            animate = true;
            pos = _weight.GetGameObject().transform.position;
        }

    }

    /// <summary>
    /// Hides the button and clears its flag before applying the effect, so further input for it is
    /// ignored, while the allowed list still contains the type.
    /// </summary>
    public void ClickedChamomile()
    {
        _chamomile.SetVisible(false);
        _showChamomile = false;
        this.ApplyChamomileEffect();
        AppManager.GetInstance().PlaySFX("item_use");

        AchievementManager.GetInstance().Trigger(AchievementTriggerType.POW_CHAMOMILE);
    }

    /// <summary>
    /// Same sequence as ClickedChamomile, with the pill effect and its own achievement trigger.
    /// </summary>
    public void ClickedPill()
    {
        _pill.SetVisible(false);
        _showPill = false;
        this.ApplyPillEffect();
        AppManager.GetInstance().PlaySFX("item_use");

        AchievementManager.GetInstance().Trigger(AchievementTriggerType.POW_HYPNOTIC);
    }

    /// <summary>
    /// Same sequence again, with the weight effect and its achievement trigger.
    /// </summary>
    public void ClickedWeight()
    {   
        _weight.SetVisible(false);
        _showWeight = false;
        this.ApplyWeightEffect();
        AppManager.GetInstance().PlaySFX("item_use");

        AchievementManager.GetInstance().Trigger(AchievementTriggerType.POW_ANVIL);
    }

    /// <summary>
    /// Opens the power-ups window only while at least one power-up is still unused and the window
    /// has been loaded.
    /// </summary>
    public void ShowPowerupMenu()
    {
        if (this.ShowPill == true || this.ShowChamomile == true || this._showWeight == true)
        {
            if (_powerUpWindow != null)
            {
                _powerUpWindow.Show();
            }
        }
    }

    /// <summary>
    /// Restores the default scale and position because the pill effect moves and may mirror the
    /// shared animation. The impact itself is deferred by 0.33 seconds through the scheduled event,
    /// which calls TriggerWeightEffect.
    /// </summary>
    public void ApplyWeightEffect()
    {
        _spriterAnimation._gameObject.transform.localScale = Vector3.one;
        _spriterAnimation._gameObject.transform.position = new Vector3(0f, -0.6f, -GlobalVariables.BUBBLE_LAYER);

        _spriterAnimation.ForcePlay("weight", false);

        _scheduledEvent._time = 0.33f;
        _scheduledEvent._event = TriggerWeightEffect;
        _scheduledEvent.StartTimer();
    }

    public void TriggerWeightEffect()
    {
        // The callback is cleared as the impact runs, so each ApplyWeightEffect call must assign
        // it again.
        _scheduledEvent._event = null;
        InteriorBackground.GetInstance().ShakeBG();
        ZombieManager.GetInstance().WhackAllZombies();
        AppManager.GetInstance().PlaySFX("anvil_drop");

        if (_weightParticles != null)
        {
            _weightParticles.Play();
        }
    }

    /// <summary>
    /// Adds one patience level to the zombies, or two when the active profile has the power-up
    /// boost, then plays the particles, a yellow overlay flash and the spray sound.
    /// </summary>
    public void ApplyChamomileEffect()
    {
        int patienceLevels = 1;
        if (PlayerDataManager.GetInstance().GetActiveProfile().HasPowerUpBoost == true)
        {
            patienceLevels++;
        }
        ZombieManager.GetInstance().AddPatienceToZombies(patienceLevels);

        if (_chamomileParticles != null)
        {
            _chamomileParticles.Play();
        }

        if (_overlay != null)
        {
            _overlay.SetColor(new Color(0.96f, 0.874f, 0.32f, 1f));
            _overlay.StartOverlay();
        }

        AppManager.GetInstance().PlaySFX("item_spray");
    }

    public void ApplyPillEffect()
    {
        // The freeze amount is the bonuscrate_time constant scaled by the profile's boost
        // modifier; e.g. a constant of 10 with a modifier of 2 gives 20.
        float patienceLevels = GMDataManager.GetInstance().GetGameConstant("bonuscrate_time") * PlayerDataManager.GetInstance().GetActiveProfile().GetPowerUpBoostModifier();
        ZombieManager.GetInstance().FreezeZombiePatience(patienceLevels);

        // Places the shared animation 0.45 below the pill button on the bubble layer. On the left
        // half (x below 0) it faces normally and the particles sit 0.1 to the right; otherwise it
        // is mirrored with a negative x scale, and the particles sit 0.1 to the left, turned 288
        // degrees about the y axis. E.g. a button at (-2, 1) puts the animation at (-2, 0.55) and
        // the particles at (-1.9, 0.81).
        Vector3 pos = _pill.transform.position;
        Vector3 scale = _spriterAnimation._gameObject.transform.localScale;
        _spriterAnimation._gameObject.transform.position = new Vector3(pos.x, pos.y-0.45f, -GlobalVariables.BUBBLE_LAYER);

        if (pos.x < 0)
        {
            scale.x = 1f;
            Vector3 pp = _spriterAnimation._gameObject.transform.position;
            pp.y += 0.26f;
            pp.x += 0.1f;
            _pillParticles._gameObject.transform.position = pp;
        }
        else
        {
            scale.x = -1f;
            Vector3 pp = _spriterAnimation._gameObject.transform.position;
            pp.y += 0.26f;
            pp.x -= 0.1f;
            _pillParticles._gameObject.transform.position = pp;

            _pillParticles._gameObject.transform.localRotation = Quaternion.AngleAxis(288f, new Vector3(0f, 1f, 0f));
        }

        _spriterAnimation._gameObject.transform.localScale = scale;
        ScreenUtils.AdjustLayering(_spriterAnimation._gameObject);
        _spriterAnimation.SetVisible(true);
        _spriterAnimation.ForcePlay("gramophone_play", false);

        if (_pillParticles != null)
        {
            _pillParticles.Play();
        }

        AppManager.GetInstance().PlaySFX("item_pill");
    }

    /// <summary>
    /// Check if a powerup is Available
    /// </summary>
    /// <param name="type">FunerariaPowerUpType Enum</param>
    /// <returns>bool</returns>
    public bool IsPowerUpAvailable(FunerariaPowerUpType type)
    {
        // Reports unlock by town, not whether the power-up is still unused; needs CreateButtons to
        // have built the list.
        return _allowablePowerups.Contains((int)type);
    }

    /// <summary>
    /// Returns true if it has any available powerups
    /// </summary>
    /// <returns></returns>
    public bool HasPowerUps()
    {
        // Counts unlocked power-ups, including any already used.
        return _allowablePowerups.Count > 0;
    }

    /// <summary>
    /// Returns a list of int of available powerup
    /// </summary>
    /// <returns></returns>
    public List<int> GetAvailablePowerups()
    {
        // Returns the list itself rather than a copy, so changes made by the caller affect later
        // checks.
        return _allowablePowerups;
    }

    public void Update()
    {
        // Needs CreateEffects to have run, since it drives the shared animation.
        _spriterAnimation.Update();
    }

    /// <summary>
    /// Prepare tutorial texts and such for the first time the powerup is unlocked
    /// </summary>
    public void PrepareTutorial()
    {
        // Tries chamomile, pill and weight in turn; each tutorial starts only if its button is
        // shown, no tutorial is current and that tutorial ID is not yet finished, and it then
        // points the tutorial at that button with offsets.
        if( (_showChamomile == true) && (TutorialManager.GetInstance()._currentTutorial == null) )
        {
            int tutorial_id = 28;
            if (TutorialManager.GetInstance().IsTutorialFinished(tutorial_id) == false)
            {
                TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.CHAMOMILE_UNLOCKED);
                TutorialManager.GetInstance().SetTargetWithOffset(_chamomile.gameObject, new Vector2(-0.15f, 0.20f), new Vector2(-0.05f, 0.10f));
            }
        }
        if((_showPill == true) && (TutorialManager.GetInstance()._currentTutorial == null))
        {
            int tutorial_id = 27;
            if (TutorialManager.GetInstance().IsTutorialFinished(tutorial_id) == false)
            {
                TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.PILL_UNLOCKED);
                TutorialManager.GetInstance().SetTargetWithOffset(_pill.gameObject, new Vector2(-0.15f, 0.15f), new Vector2(-0.05f, 0.05f));
            }
        }
        if ((_showWeight == true) && (TutorialManager.GetInstance()._currentTutorial == null))
        {
            int tutorial_id = 29;
            if (TutorialManager.GetInstance().IsTutorialFinished(tutorial_id) == false)
            {
                TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.WEIGHT_UNLOCKED);
                TutorialManager.GetInstance().SetTargetWithOffset(_weight.gameObject, new Vector2(-0.15f, 0.20f), new Vector2(-0.05f, 0.10f));
            }
        }
    }

    /// <summary>
    /// Drops the button and some effect references and destroys the root together with its
    /// children, letting the next LoadPowerUps rebuild everything.
    /// </summary>
    public void Reset()
    {
        _chamomile = null;
        _pill = null;
        _weight = null;
        _chamomileParticles = null;
        _pillParticles = null;
        if(_gameObject != null)
        {
            Object.Destroy(_gameObject);
        }
        _gameObject = null;
    }

    #endregion

}
