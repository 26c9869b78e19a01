/*
 * Drives a town's level-selection window, with one icon per child sprite named "level_N", each
 * skinned by the player's score and whether its level is unlocked. Awake builds the icon
 * dictionaries. SetTownId must then run to load the town data and pick each icon's normal and
 * hovered sprite IDs, which MouseMove swaps on hover. A press and release on the same icon selects
 * its level through SetSelectedLevel, and choosing the already selected level starts it. Unlocking
 * follows a chain: a level opens once the one before it, possibly the last level of the previous
 * town, has been passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs the sprite IDs an icon shows normally and while hovered; SetTownId fills one per icon and
/// SetIconSprite reads it.
/// </summary>
public struct StructLevelSpriteIds
{
    public int _normal;
    public int _hovered;
    public StructLevelSpriteIds(int normal, int hovered)
    {
        _normal = normal;
        _hovered = hovered;
    }
}

public class MapFocusedTown : MonoBehaviour
{
    const int _FIRST_LEVEL = 1;
    const int _GRAVEYARD_LEVEL = 6;
    public TownData _townData;
    public int _ID;
    public Dictionary<int, GMSprite> _levelIcons;
    public Dictionary<int, bool> _levelAccessible;
    public Dictionary<int, StructLevelSpriteIds> _levelSpriteIDs;
    /// <summary>
    /// One-based level number; the saved profile index is this minus 1.
    /// </summary>
    public int _selectedLevel = _FIRST_LEVEL;
    /// <summary>
    /// Icon key pressed in MouseDown; MouseUp selects only when the release lands on the same icon.
    /// </summary>
    public int _mouseDownLevel = -1;
    public bool _cheatOn;
    /// <summary>
    /// Icon key currently shown with its hovered sprite, or -1 for none.
    /// </summary>
    private int _lastHoveredLevel = -1;
    public List<Transform> _spriterTransforms = new List<Transform>();
    
    WindowState _state;


    // Use this for initialization
    void Start()
    {
    }//end start

    public void Awake()
    {

        if (gameObject == null)
        {
            Debug.Log("MapFocusedTown object is null");
        }
        GMSprite[] sprites = gameObject.GetComponentsInChildren<GMSprite>();
        _levelIcons = new Dictionary<int, GMSprite>();
        _levelAccessible = new Dictionary<int, bool>();
        _levelSpriteIDs = new Dictionary<int, StructLevelSpriteIds>();

        //search through the child sprites to locate the "level_x" index
        for (int i = 0; i < sprites.Length; i++)
        {
            //figure out if level_ exist in this object's name
            if (sprites[i].gameObject.name.Contains("level_"))
            {
                // A name such as "level_3" becomes key 3; int.Parse throws if anything but digits
                // remains, and a repeated number makes Add throw.
                string name = sprites[i].gameObject.name;
                //remove level_
                name = name.Replace("level_", string.Empty);

                //parse the rest as a number, specifying the level number
                int level = int.Parse(name);

                //make the sprite hitbox bigger than it is
                sprites[i].SetHitBox();
                
                //save it
                _levelIcons.Add(level, sprites[i]);
                // Starts as a zeroed pair; SetTownId replaces it with real sprite IDs.
                _levelSpriteIDs.Add(level, new StructLevelSpriteIds());

            }//endif


        }//endfor i

        //find the spriter sprites too
        //locate these objects
        
        _spriterTransforms.Clear();
        for (int i = 1; i <= 3; ++i)
        {
            string objectName = "spriter" + i.ToString();
            // Searches by name among the direct children only.
            Transform objectTransform = gameObject.transform.FindChild(objectName);
            // Unity's bool conversion is false for a missing child, so a failed lookup logs an
            // error instead of adding null.
            if ((bool)objectTransform)
            {
                _spriterTransforms.Add(objectTransform);
            }
            else
            {
                UnityEngine.Debug.LogError("Focused towns, Cannot find: " + objectName);
            }
        }//end for i
        
        
        // At this point _selectedLevel already equals _FIRST_LEVEL, so this takes the
        // same-selection path. With allowPlay false, only the saved index is set during Awake.
        SetSelectedLevel(_FIRST_LEVEL, false);
        _selectedLevel = _FIRST_LEVEL;
        _mouseDownLevel = -1;
        _lastHoveredLevel = -1;
        _cheatOn = false;
    }//end awake

    /// <summary>
    /// Configures the window's tween and marks it HIDDEN, then loads town id's data and reskins
    /// every icon. The tween calls Shown and Hidden when it finishes, and those keep _state
    /// current.
    /// </summary>
    public void SetTownId(int id)
    {
        

        //hide/lower the browser window
        GMTween tween = gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(1.5f);
        tween._time = 0.33f;
        tween._windowShowEvent = Shown;
        tween._windowHideEvent = Hidden;
        _state = WindowState.HIDDEN;
        LogY();
        _ID = id;
        _townData = LevelDataManager.GetInstance().GetTownData(id);
        // Skips all reskinning when Awake found no level icons.
        if (_levelIcons.Count <= 0)
        {
            return;
        }

        //extract the ids of the textures for the different states
        int normalBronze = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_bronze");
        int normalSilver = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_silver");
        int normalGold = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_gold");
        int normalLocked = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_locked");
        int normalUnlocked = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_unlocked");
        int normalBronzeHovered = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_bronze_h");
        int normalSilverHovered = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_silver_h");
        int normalGoldHovered = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_gold_h");
        int normalLockedHovered = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_locked_h");
        int normalUnlockedHovered = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_unlocked_h");

        int minigameSuccess = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_success");
        int minigameUnlocked = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_unlocked");
        int minigameLocked = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_locked");
        int minigameSuccessHovered = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_success_h");
        int minigameUnlockedHovered = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_unlocked_h");
        int minigameLockedHovered = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_locked_h");

        //go through every itcon we have
        foreach (int key in _levelIcons.Keys)
        {
            //convert to a zero-based level index
            int levelIndex = key - 1;

            //find how well the player did on this level
            int level = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(_ID, levelIndex);
            //ensure we don't go out of bounds
            if (levelIndex >= _townData._levelList.Length)
            {
                // Icons numbered past the town's level list keep the zeroed sprite pair from
                // Awake.
                continue;
            }
            //get the levelData
            LevelData data = LevelDataManager.GetInstance().GetLevelData(_townData._levelList[levelIndex]);

            //if it's an interior level
            if (data._interior)
            {
                //set the appropriate icons based on the stars that they have
                if (level >= data._perfectScore)
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        normalGold);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(normalGold, normalGoldHovered);
                }
                else if (level >= data._expertScore)
                {
                    // Reached only below _perfectScore: with perfect 300, expert 200 and goal 100,
                    // a score of 250 lands here as silver.
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        normalSilver);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(normalSilver, normalSilverHovered);
                }
                else if (level >= data._goalScore)
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        normalBronze);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(normalBronze, normalBronzeHovered);
                }
                else if (IsLevelPlayable(levelIndex))
                {
                    // Below the goal score, the icon shows unlocked only if the preceding level
                    // has been passed, as judged by IsLevelPlayable.
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        normalUnlocked);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(normalUnlocked, normalUnlockedHovered);
                }
                else
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        normalLocked);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(normalLocked, normalLockedHovered);
                }
            }
            else //if exterior level
            {
                //switch the sprites out
                if (level > 0)
                {
                    // Exterior levels have no medals: any score above 0 counts as done.
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        minigameSuccess);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(minigameSuccess, minigameSuccessHovered);
                }
                else if (IsLevelPlayable(levelIndex))
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        minigameUnlocked);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(minigameUnlocked, minigameUnlockedHovered);
                }
                else
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        minigameLocked);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(minigameLocked, minigameLockedHovered);
                }
            }
        }
    }//end SetTownId

    /// <summary>
    /// Jumps the window straight to the tween's show start height, without animating.
    /// </summary>
    public void SetStartY()
    {
        GMTween tween = gameObject.GetComponent<GMTween>();
        Vector3 pos = gameObject.transform.localPosition;
        pos.y = tween._showStartY;
        gameObject.transform.localPosition = pos;

    }

    public void LogY()
    {
    }

    /// <summary>
    /// Turns on _cheatOn, which makes IsLevelPlayable return true for every level. It also reskins
    /// as unlocked each icon scoring below its level's _goalScore; icons at or above it keep their
    /// current sprites. Exterior icons are also judged against _goalScore here. It needs SetTownId
    /// to have run, since it reads _townData.
    /// </summary>
    public void SetCheat()
    {
        _cheatOn = true;

        //extract the ids of the textures for the different states
        int normalUnlocked = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_unlocked");
        int normalUnlockedHovered = _levelIcons[_FIRST_LEVEL].Collection.GetSpriteIdByName("normal_unlocked_h");

        int minigameUnlocked = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_unlocked");
        int minigameUnlockedHovered = _levelIcons[_GRAVEYARD_LEVEL].Collection.GetSpriteIdByName("minigame_unlocked_h");

        //go through every itcon we have
        foreach (int key in _levelIcons.Keys)
        {
            //convert to a zero-based level index
            int levelIndex = key - 1;

            //find how well the player did on this level
            int level = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(_ID, levelIndex);
            //ensure we don't go out of bounds
            if (levelIndex >= _townData._levelList.Length)
            {
                continue;
            }
            //get the levelData
            LevelData data = LevelDataManager.GetInstance().GetLevelData(_townData._levelList[levelIndex]);

            //if it's an interior level
            if (data._interior)
            {
                //set the appropriate icons based on the stars that they have
                if (level < data._goalScore)
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                        normalUnlocked);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(normalUnlocked, normalUnlockedHovered);
                }
            }
            else //if exterior level
            {
                if (level < data._goalScore)
                {
                    _levelIcons[key].SwitchCollectionAndSprite(_levelIcons[key].Collection,
                    minigameUnlocked);
                    _levelSpriteIDs[key] = new StructLevelSpriteIds(minigameUnlocked, minigameUnlockedHovered);
                }
                
            }
        }

    }

    /// <summary>
    /// Takes a zero-based levelIndex in town _ID and checks the level just before it. For index 0
    /// that is the last level of town _ID minus 1; for example, town 3 index 0 checks town 2's last
    /// level. An interior predecessor must reach its _goalScore, an exterior one any score above 0.
    /// </summary>
    public bool IsLevelPlayable(int levelIndex)
    {
        if (_cheatOn)
            return true;

        //if first level, we can definitely play
        if (_ID == 1 && levelIndex == 0)
        {
            return true;
        }
        //get the townIndex and levelIndex of the level preceding this current level
        //need to decrement levelIndex to get the proper preceding level index
        int previousTownID = _ID;
        int previousLevelIndex = levelIndex - 1;
        //if this is the first level of a given town, the preceding level will be in a past town
        if (previousLevelIndex < 0)
        {
            previousTownID--;
        }

        // There is no town before town 1, so any earlier index there is unplayable.
        if (previousTownID < 1)
        {
            return false;
        }

        TownData town = LevelDataManager.GetInstance().GetTownData(previousTownID);

        //now for levelIndex:  if it's 0, we need to load the last level from the previous town
        if (previousLevelIndex < 0)
        {
            previousLevelIndex = town._levelList.Length - 1;
        }

        //now grab the score for the preceding level
        int previousLevelScore = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(previousTownID, previousLevelIndex);

        LevelData previousLevelData = LevelDataManager.GetInstance().GetLevelData(town._levelList[previousLevelIndex]);

        bool minimumScoreAchieved = previousLevelScore >= previousLevelData._goalScore;
        //alternatively for exterior levels, any completion lets you go on
        if (!previousLevelData._interior)
        {
            minimumScoreAchieved = previousLevelScore > 0;
        }
        return minimumScoreAchieved;
    }

    /// <summary>
    /// If the selected level is playable, this returns 1, not the selected level, and leaves
    /// _selectedLevel alone. Otherwise it counts levels from the start whose score reaches
    /// _goalScore, stopping at the first that does not, and selects the level after them.
    /// </summary>
    public int GetPlayableLevelIndex()
    {
        if (IsLevelPlayable(_selectedLevel - 1))
        {
            return _FIRST_LEVEL;
        }

        TownData town = LevelDataManager.GetInstance().GetTownData(_ID);
        int levelIndex = 0;
        for (int i = 0; i < _townData._levelList.Length; ++i)
        {
            int levelScore = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(_ID, i);
            LevelData levelData = LevelDataManager.GetInstance().GetLevelData(town._levelList[i]);
            if (levelScore >= levelData._goalScore)
            {
                levelIndex++;
            }
            else
            {
                break;
            }
        }

        // One-based: clearing indexes 0 and 1 but not 2 gives levelIndex 2 and selects level 3; if
        // every level is cleared, this is one past the last.
        _selectedLevel = (levelIndex) + 1;
        return _selectedLevel;
    }


    // Update is called once per frame
    void Update()
    {
    }//end update


    /// <summary>
    /// Choosing the level that is already selected saves it and, when allowPlay is true, starts it,
    /// so a second click plays. Any other choice is ignored unless IsLevelPlayable allows it; then
    /// it becomes selected, is highlighted if it has an icon, and is saved as a zero-based index.
    /// </summary>
    public void SetSelectedLevel(int selected, bool allowPlay=true)
    {
        if (_selectedLevel == selected)
        {
            PlayerDataManager.GetInstance().GetActiveProfile()._currentLevelIndex = _selectedLevel - 1;
            if (allowPlay)
            {
                WorldMapManager.GetInstance().GoToLevel();
            }
            return;             
        }

        // Clamping comes after the same-selection test, so passing 0 while level 1 is selected
        // only re-highlights level 1 and never starts play.
        if (selected < _FIRST_LEVEL)
        {
            selected = _FIRST_LEVEL;
        }
        if (!IsLevelPlayable(selected - 1))
        {
            return;
        }

        _selectedLevel = selected;
        if (_levelIcons.ContainsKey(_selectedLevel))
        {
            WorldMapManager.GetInstance().ShowSelectedEffect(_levelIcons[_selectedLevel].GetGameObject());
        }
        //save selection
        PlayerDataManager.GetInstance().GetActiveProfile()._currentLevelIndex = _selectedLevel - 1;
    }

    /// <summary>
    /// Falls back to level 1 when the selection has no icon, then reapplies the selected highlight.
    /// </summary>
    public void RefreshScalingAnimations()
    {
        if (!_levelIcons.ContainsKey(_selectedLevel))
        {
            _selectedLevel = _FIRST_LEVEL;
        }

        if (_levelIcons.ContainsKey(_selectedLevel))
        {
            WorldMapManager.GetInstance().ShowSelectedEffect(_levelIcons[_selectedLevel].GetGameObject());
        }
    }

    /// <summary>
    /// Updates hover state from a pointer position, and does nothing while the window is inactive,
    /// as it is after Hidden.
    /// </summary>
    public void MouseMove(float x, float y)
    {
        //work with the scaling animations
        if (!gameObject.activeSelf) { return; }
        bool found = false;

        //record previously hovered level
        int previouslyHoveredLevel = _lastHoveredLevel;

        // If icons overlap, the last hit in dictionary enumeration wins.
        foreach (int key in _levelIcons.Keys)
        {
            //show hover on the new hovered item

            if (_levelIcons[key].HitTest(x, y))
            {
                // The flag is true only for key 6, the same value as _GRAVEYARD_LEVEL.
                WorldMapManager.GetInstance().ShowHoverEffect(_levelIcons[key].GetGameObject(), key == 6);
                found = true;
                _lastHoveredLevel = key;
            }
        }
        if (!found)
        {
            WorldMapManager.GetInstance().HideHoverEffect();
            _lastHoveredLevel = -1;
        }

        // On a change, the old icon gets its normal sprite back and the new one gets its hovered
        // sprite. SetIconSprite ignores -1, and the hover sound also plays when the pointer leaves
        // all icons.
        if (previouslyHoveredLevel != _lastHoveredLevel)
        {
            SetIconSprite(previouslyHoveredLevel, false);
            SetIconSprite(_lastHoveredLevel, true);
            AppManager.GetInstance().PlaySFX("button_hover", false);
        }
    }

    /// <summary>
    /// Records which icon was pressed and returns true if any icon was hit. When the previously
    /// hovered icon is also under the pointer it wins over the first hit, so overlapping icons
    /// press the one already highlighted.
    /// </summary>
    public bool MouseDown(float x, float y)
    {
        int prevHovered = _lastHoveredLevel;
        _lastHoveredLevel = -1;
        foreach (int key in _levelIcons.Keys)
        {
            if (_levelIcons[key].HitTest(x, y))
            {
                int downLevel = key;
                if (prevHovered != key && _levelIcons.ContainsKey(prevHovered))
                {
                    if (_levelIcons[prevHovered].HitTest(x, y))
                        downLevel = prevHovered;
                }
                _mouseDownLevel = downLevel;
                _lastHoveredLevel = downLevel;
                WorldMapManager.GetInstance().ShowHoverEffect(_levelIcons[downLevel].GetGameObject(), downLevel == 6);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts as a click only if the release level equals _mouseDownLevel. It then goes through
    /// SetSelectedLevel, which starts the level if it was already selected.
    /// </summary>
    public bool MouseUp(float x, float y)
    {
        int prevHovered = _lastHoveredLevel;
        // With no hover recorded, the first icon under the release point is used instead.
        if (prevHovered < 0)
        {
            foreach (int key in _levelIcons.Keys)
            {
                if (_levelIcons[key].HitTest(x, y))
                {
                    prevHovered = key;
                    break;
                }
            }
        }
        

        if (prevHovered != -1 && prevHovered == _mouseDownLevel)
        {
            SetSelectedLevel(prevHovered);
            AppManager.GetInstance().PlaySFX("button_click", false);
            return true;


        }
        return false;
    }

    /// <summary>
    /// Shows an icon's hovered or normal sprite from _levelSpriteIDs; ids without an icon, such as
    /// -1, are ignored.
    /// </summary>
    private void SetIconSprite(int id, bool hovered)
    {
        if (_levelIcons.ContainsKey(id))
        {
            int key = 0;
            if (hovered)
            {
                key = _levelSpriteIDs[id]._hovered;
            }
            else
            {
                key = _levelSpriteIDs[id]._normal;
            }
            _levelIcons[id].SwitchCollectionAndSprite(_levelIcons[id].Collection,
                key);
        }
    }

    /// <summary>
    /// Hide and Show set _state before the tween finishes; Shown and Hidden finalise it.
    /// </summary>
    public void Hide()
    {
        gameObject.GetComponent<GMTween>().Hide();
        _state = WindowState.LEAVING;
    }

    public void Show()
    {
        gameObject.GetComponent<GMTween>().Show();
        _state = WindowState.ENTERING;
    }

    public void Shown()
    {
        // A Hide issued before the show finished leaves _state at LEAVING, so a late Shown
        // callback must not set it back to NORMAL.
        if (_state == WindowState.LEAVING)
        {
            return;
        }
        _state = WindowState.NORMAL;
        RefreshScalingAnimations();
        //refresh

        if (_levelIcons.ContainsKey(_selectedLevel))
        {
            WorldMapManager.GetInstance().ShowSelectedEffect(_levelIcons[_selectedLevel].GetGameObject());
        }

        // Refreshes every icon's hit box once the show tween has finished.
        foreach (var icon in _levelIcons.Keys)
        {
            _levelIcons[icon].UpdateHitBox();
        }
    }

    public void Hidden()
    {

        // Deactivating makes MouseMove return early until the window is reactivated.
        gameObject.SetActive(false);
        _state = WindowState.HIDDEN;
    }

    public WindowState GetState()
    {
        return _state;
    }
}//end class
