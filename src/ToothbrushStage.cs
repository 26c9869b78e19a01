/*
 * Runs a teeth-brushing microgame inside a MicrogamesWindow. Initialize collects the child drag
 * arrows and named sprites and creates two particle effects; Setup or Setup_Test then loads game
 * data, copies its stages and shows the first one. Each stage sets the teeth sprite, the visible
 * stains and one active drag arrow. When that arrow reports its path finished, the next stage is
 * taken, and once none remain the teeth are cleaned and the window is told the game was won.
 * SetMainWindow and Initialize must come before Setup.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToothbrushStage : MonoBehaviour
{
    private MicrogamesWindow _mainWindow;

    /// <summary>
    /// Static and writable, so the reassignment in Initialize is shared by every instance; the
    /// sprite changes in this class use SPRITECOLLECTION_PATH2.
    /// </summary>
    private static string SPRITECOLLECTION_PATH = "SpriteCollections/microgames/toothbrush";
    private static string SPRITECOLLECTION_PATH2 = "SpriteCollections/microgames_phone/toothbrush2_phone";

    private ToothbrushGameData _toothbrushData;
    private Dictionary<ToothbrushDirectionType, ToothbrushDirection> _dragArrows;
    private Dictionary<ToothbrushStainType, GMSprite> _stainSprites;
    private GMSprite _zombieSkinSprite;
    private GMSprite _teethSprite;
    private GMParticles _toothbrushParticles;
    private GMParticles _brushParticles;

    /// <summary>
    /// _stages holds the stages not yet shown; SetStage takes them from its end into _activeStage.
    /// </summary>
    private ToothbrushStageData _activeStage;
    private List<ToothbrushStageData> _stages;

    /// <summary>
    /// Null before the first stage and after the win, which makes the mouse handlers do nothing.
    /// </summary>
    private ToothbrushDirection _activeArrow;

    public void SetMainWindow(MicrogamesWindow mainWindow) { _mainWindow = mainWindow; }

    public float GetGameTime() { return _toothbrushData.gameTime; }

    public void Initialize()
    {
        SPRITECOLLECTION_PATH = "SpriteCollections/microgames_phone/toothbrush_phone";

        // Sprites must be found before the particles below, which are placed under the teeth
        // sprite's parent.
        InitializeDragArrows();
        InitializeSprites();

        // Toothbrush particles
        if (_toothbrushParticles == null)
        {
            // Created only once, so a repeated Initialize keeps the existing effects while arrows
            // and sprites are collected again.
            _toothbrushParticles = new GMParticles("micro_toothbrush_sparkle");
            _toothbrushParticles._gameObject.transform.parent = _teethSprite.gameObject.transform.parent;

            Vector3 pos = _teethSprite.gameObject.transform.localPosition;
            // One unit lower z than the teeth, in the same parent, to layer the effect apart from
            // them.
            pos.z--;
            _toothbrushParticles._gameObject.transform.localPosition = pos;
            _toothbrushParticles.Stop();
        }

        if (_brushParticles == null)
        {
            _brushParticles = new GMParticles("micro_toothbrush_brush");
            _brushParticles._gameObject.transform.parent = _teethSprite.gameObject.transform.parent;

            Vector3 pos = _teethSprite.gameObject.transform.localPosition;
            pos.z--;
            _brushParticles._gameObject.transform.localPosition = pos;
            _brushParticles.Stop();
        }
    }

    private void InitializeDragArrows()
    {
        _dragArrows = new Dictionary<ToothbrushDirectionType, ToothbrushDirection>();
        // Includes inactive children. Add throws if two arrows share a _type, and each arrow's
        // end-of-path and bubbles callbacks are wired back to this stage.
        ToothbrushDirection[] dragArrows = gameObject.GetComponentsInChildren<ToothbrushDirection>(true);

        for (int i = 0; i < dragArrows.Length; ++i)
        {
            _dragArrows.Add(dragArrows[i]._type, dragArrows[i]);
            dragArrows[i].Initialize();
            dragArrows[i]._OnEndReached = OnPathFinished;
            dragArrows[i]._PlayBubblesParticle = PlayBubbles;
        }
    }

    private void InitializeSprites()
    {
        _stainSprites = new Dictionary<ToothbrushStainType, GMSprite>();
        // Matches by GameObject name and ignores other sprites. A repeated stain name makes Add
        // throw, and a repeated base or teeth name leaves the last match.
        GMSprite[] gmsprites = gameObject.GetComponentsInChildren<GMSprite>(true);

        for (int i = 0; i < gmsprites.Length; ++i)
        {
            if (gmsprites[i].name == "base")
            {
                _zombieSkinSprite = gmsprites[i];
            }
            else if (gmsprites[i].name == "teeth")
            {
                _teethSprite = gmsprites[i];
            }
            else if (gmsprites[i].name == "stain1")
            {
                _stainSprites.Add(ToothbrushStainType.STAIN_1, gmsprites[i]);
            }
            else if (gmsprites[i].name == "stain2")
            {
                _stainSprites.Add(ToothbrushStainType.STAIN_2, gmsprites[i]);
            }
            else if (gmsprites[i].name == "stain3")
            {
                _stainSprites.Add(ToothbrushStainType.STAIN_3, gmsprites[i]);
            }
        }
    }

    // dev/testing only
    public void Setup_Test(int level)
    {
        _toothbrushData = MicrogameManager.GetInstance().GetToothbrushData(level);
        Setup_Toothbrush();
    }

    public void Setup(Zombie zombie)
    {
        // The activity's _activityVariable selects the data set, as level does in Setup_Test.
        _toothbrushData = MicrogameManager.GetInstance().GetToothbrushData(zombie.GetCurrentActivity()._activityVariable);
        SetupZombieSkin(zombie.GetSkinColor());
        Setup_Toothbrush();
    }

    private void Setup_Toothbrush()
    {
        _stages = new List<ToothbrushStageData>();
        // Copied, so consuming stages leaves the data's own list untouched.
        _stages.AddRange(_toothbrushData.stages);

        // SetStage must come first, because SetupHiddenSprites reads the _activeStage it sets.
        SetStage();
        SetupHiddenSprites();
        Show();
    }

    private void SetupZombieSkin(string skinName)
    {
        string spriteName = "base_" + skinName;
        // A skin name of red, for example, selects sprite base_red from the second collection.
        string spriteCollectionPath = SPRITECOLLECTION_PATH2;
        _zombieSkinSprite.SetSpriteDetails(spriteCollectionPath, spriteName);
    }

    private void SetupHiddenSprites()
    {
        foreach (ToothbrushStainType key in _stainSprites.Keys)
        {
            // Stains absent from the first stage, and every drag arrow, are handed to the window's
            // KeepHidden.
            if (!_activeStage.activeStains.Contains(key))
            {
                _mainWindow.KeepHidden(_stainSprites[key]);
            }
        }

        foreach (ToothbrushDirectionType key in _dragArrows.Keys)
        {
            _mainWindow.KeepHidden(_dragArrows[key].gameObject);
        }
    }

    // start of game
    public void Show()
    {
        // Both effects are off at the start of play, until Cleanteeth or PlayBubbles plays them.
        _toothbrushParticles._gameObject.SetActive(false);
        _brushParticles._gameObject.SetActive(false);
    }

    private void Cleanteeth()
    {
        SetZombieTeeth(true);

        foreach (GMSprite stain in _stainSprites.Values)
        {
            stain.SetVisible(false);
        }

        _toothbrushParticles.Play();
    }

    public void PlayBubbles()
    {
        _brushParticles.Play();
    }

    // when user gets zombie to end drag path
    #region Flow
    public void OnPathFinished()
    {
        AppManager.GetInstance().PlaySFX("microgames/casket_brush", false);
        SetStage();
    }

    // Sets and checks the stage
    #region Setters

    public void SetStage()
    {
        // With no stages left the game is won: the teeth are cleaned, the win is reported and the
        // active arrow is cleared so input stops. This also happens at setup if the data has no
        // stages.
        if (_stages.Count == 0)
        {
            Cleanteeth();
            _mainWindow.MicrogameWon();
            _mainWindow.PlayDefaultUltraLoca();

            // unset active arrow
            _activeArrow = null;

            // Tooth brush achievement trigger
            AchievementManager.GetInstance().Trigger(AchievementTriggerType.MIC_TOOTHBRUSH);

            return;
        }
        // Stages are taken from the end, so data listing A, B, C plays C, then B, then A.
        _activeStage = _stages[_stages.Count - 1];
        _stages.Remove(_activeStage);

        // A stage with yellowTeeth shows the plain teeth sprite; otherwise the _clean variant is
        // used.
        SetZombieTeeth(!_activeStage.yellowTeeth);
        SetStains();
        SetDragArrow();
    }

    private void SetZombieTeeth(bool clean)
    {
        // Teeth types other than the three listed fall back to teeth01. Example: TYPE_2 with clean
        // set gives teeth02_clean.
        string teethSprite = "teeth01";

        switch (_toothbrushData.teethType)
        {
            case ToothbrushTeethType.TYPE_1:
                teethSprite = "teeth01";
                break;
            case ToothbrushTeethType.TYPE_2:
                teethSprite = "teeth02";
                break;
            case ToothbrushTeethType.TYPE_3:
                teethSprite = "teeth03";
                break;
        }

        string spriteName = teethSprite + (clean ? "_clean" : string.Empty);
        string spriteCollection = SPRITECOLLECTION_PATH2;
        _teethSprite.SetSpriteDetails(spriteCollection, spriteName);
    }

    public void SetStains()
    {
        foreach (ToothbrushStainType key in _stainSprites.Keys)
        {
            if (_activeStage.activeStains.Contains(key))
            {
                _stainSprites[key].SetVisible(true);
            }
            else
            {
                _stainSprites[key].SetVisible(false);
            }
        }
    }

    public void SetDragArrow()
    {
        foreach (ToothbrushDirectionType key in _dragArrows.Keys)
        {
            // Only the arrow matching the stage's direction starts, using the stage's flips, and
            // the rest are hidden; _activeArrow changes only on a match.
            if (key == _activeStage.brushDirection)
            {
                _activeArrow = _dragArrows[key];
                _activeArrow.StartDrag(_activeStage.xFlip, _activeStage.yFlip);
            }
            else
            {
                _dragArrows[key].SetVisible(false);
            }
        }
    }
    #endregion
    #endregion

    #region Mouse Events
    /// <summary>
    /// Returns false while no arrow is active, otherwise the arrow's own result.
    /// </summary>
    public bool MouseDown(float x, float y)
    {
        if (_activeArrow != null)
        {
            return _activeArrow.MouseDown(x, y);
        }

        return false;
    }

    public bool MouseUp(float x, float y)
    {
        if (_activeArrow != null)
        {
            return _activeArrow.MouseUp(x, y);
        }

        return false;
    }

    public void MouseMove(float x, float y)
    {
        if (_activeArrow != null)
        {
            _activeArrow.MouseMove(x, y);
        }
    }
    #endregion
}
