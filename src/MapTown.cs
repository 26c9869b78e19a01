/*
 * Drives one clickable town marker on the world map: its icon, the per-level badge sprites under
 * it, and up to three looping hand animations. Awake gathers the child sprites and builds the
 * animations, and then SetLevelSprites (or SetCheat) reads the active profile's scores and the
 * level data to choose each badge and the icon's locked or unlocked look. The same pass records
 * the normal and hover sprite ids that SetHovered swaps between. Pointer input arrives through
 * MouseMove, MouseDown and MouseUp. A click fires _clickedTownEvent only when press and release
 * both land on a playable, active town.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapTown : MonoBehaviour
{
    public delegate void CLickedTownEvent();
	
	public int _id = -1;
	public GMSprite _sprite;
	public bool _active;
	
	/// <summary>
	/// Badge sprites keyed by the integer parsed from each child's name; key 1 maps to level index
	/// 0.
	/// </summary>
	public Dictionary<int, GMSprite> _levelSprites;
	
	/// <summary>
	/// Invoked from MouseUp on a completed click; it may be null.
	/// </summary>
	public CLickedTownEvent _clickedTownEvent;
	
	public bool _selected;
	
	/// <summary>
	/// Set by CheckTownPlayable, SetCheat and the SetTownIcon methods. It gates hovering and
	/// clicking.
	/// </summary>
	public bool _isPlayable;
    #region Private Variables
    /// <summary>
    /// True when the last MouseDown hit the icon. MouseUp needs it so that a press that started
    /// elsewhere does not count as a click.
    /// </summary>
    private bool _hitMouseDown;
	
    /// <summary>
    /// Holds one of the two ids below, or 0 before SetLevelSprites runs. SetHovered switches only
    /// from the matching id.
    /// </summary>
    private int _currentSpriteID;
    private int _normalSpriteID;
    private int _hovredSpriteID;
    private float _prevScale = 1;
    private List<SpriterAnimatedSprite> _spriters;
    #endregion
    #region Public Methods
    public void Awake()
    {
        if (gameObject == null)
        {
            Debug.Log("MapTown object is null");
        }
		
		_prevScale = 1;
		
		GMSprite[] gmsprites = gameObject.GetComponentsInChildren<GMSprite>();
		_levelSprites = new Dictionary<int, GMSprite>();
		for (int i=0; i<gmsprites.Length; ++i)
		{
			// Every child sprite gets its hit box, including the icon that HitTest later uses.
			gmsprites[i].SetHitBox();
			if (gmsprites[i].name.Equals("icon"))
			{
				_sprite = gmsprites[i];
			}
			else
			{
                // Any child not named "icon" must be named with an integer, or int.Parse throws. A
                // repeated number makes Add throw.
                _levelSprites.Add(int.Parse(gmsprites[i].name), gmsprites[i]);
			}

		}
        CreateSpriters();
    }

    public void SetLevelSprites()
    {
        // Needs a badge keyed 1, because all badge sprite ids are looked up through that sprite's
        // collection.
        if (_levelSprites.Count <= 0)
        {
            return;
        }

        int cup_N_perfect = _levelSprites[1].Collection.GetSpriteIdByName("tiny_nbronze");
        int cup_N = _levelSprites[1].Collection.GetSpriteIdByName("tiny_nsilver");
        int cup_V = _levelSprites[1].Collection.GetSpriteIdByName("tiny_ngold");
        int cup_N_active = _levelSprites[1].Collection.GetSpriteIdByName("tiny_nunlocked");
        int cup_V_active = _levelSprites[1].Collection.GetSpriteIdByName("tiny_munlocked");
        int cup_M_active = _levelSprites[1].Collection.GetSpriteIdByName("tiny_msuccess");
		
		TownData td = LevelDataManager.GetInstance().GetTownData(_id);
        foreach (int key in _levelSprites.Keys)
        {
            // Badge keys are 1-based and level indices are 0-based, so badge 3 shows level index
            // 2.
            int levelIndex = key - 1;

            int score = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(_id, levelIndex);
            // Skips badges that have no matching level in the town's list.
            if (levelIndex >= td._levelList.Length)
                continue;

            LevelData ld = LevelDataManager.GetInstance().GetLevelData(td._levelList[levelIndex]);
            // Interior levels pick a badge from the highest threshold reached. The order of checks
            // matters: with perfect 900, expert 600 and goal 300, a score of 700 passes only the
            // expert check. A level under goal that is not yet reachable keeps its current sprite.
            if (ld._interior)
            {
                if (score >= ld._perfectScore)
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_V);
                }
                else if (score >= ld._expertScore)
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_N);
                }
                else if (score >= ld._goalScore)
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_N_perfect);
                }
                else if (IsLevelPlayable(levelIndex))
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_N_active);
                }
            }
            else
            {
                // Other levels only check for a nonzero score, and then for whether they are
                // reachable.
                if (score > 0)
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_M_active);
                }
                else if (IsLevelPlayable(levelIndex))
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_V_active);
                }
            }
        }

        CheckTownPlayable();
		// Town 1 keeps its current icon. Later towns show locked or unlocked according to
		// _isPlayable, which CheckTownPlayable has just set.
		if (td._ID > 1)
        {
            int spriteID = 0;
            if (_isPlayable)
            {
                spriteID = _sprite.GetSpriteIdByName("town" + td._ID + "_unlocked");

                // ok this town is unlocked
                HideSpriters();
            }
            else
            {
                spriteID = _sprite.GetSpriteIdByName("town" + td._ID + "_locked");
            }
            _sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteID);
        }

        // Computed after the switch above, so the hover logic always works from the unlocked pair
        // of sprites. _currentSpriteID is reset to normal even when the icon shows the locked
        // sprite.
        _normalSpriteID = _sprite.GetSpriteIdByName("town" + td._ID + "_unlocked");
        _hovredSpriteID = _sprite.GetSpriteIdByName("town" + td._ID + "_unlocked_hover");
        _currentSpriteID = _normalSpriteID;
    }

    public void CreateSpriters()
    {
        // On weak devices _spriters stays unassigned. Every method that uses it returns early
        // under the same flag.
        if (GlobalVariables.IS_WEAK_DEVICE)
            return;

        _spriters = new List<SpriterAnimatedSprite>();
        // Looks for children hand1, hand2 and hand3 in order and stops at the first missing one.
        // If hand2 is absent, hand3 is never used.
        for (int i = 1; i <= 3; i++)
        {
            Transform parent = gameObject.transform.FindChild("hand" + i.ToString());
            if (parent == null)
            {
                break;
            }
            SpriterAnimatedSprite spriter = new SpriterAnimatedSprite("lock_unlock", "map_vfx");
            spriter._gameObject.transform.parent = parent;
            spriter._gameObject.transform.localPosition = Vector3.zero;
            spriter._gameObject.transform.localScale = Vector3.one;

            spriter.PlayRandomFrame("hand_tiny", true);
            _spriters.Add(spriter);
        }
    }

    public void SetTownIconLocked()
    {
        _isPlayable = false;
        int spriteID = _sprite.GetSpriteIdByName("town" + _id + "_locked");
        _sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteID);
    }

    public void SetTownIconUnlocked()
    {
        _isPlayable = true;
        // Switches to the hover sprite only if the current id equals the normal id recorded by
        // SetLevelSprites.
        SetHovered(true);
    }

    public void RandomizeSpriterTiming()
    {
        if (GlobalVariables.IS_WEAK_DEVICE)
            return;

        if (_spriters.Count > 0)
        {
            _spriters[0].RandomizeCurrentFrameTiming("hand_tiny", 3, 6);
        }
    }

    public void HideSpriters()
    {
        if (GlobalVariables.IS_WEAK_DEVICE)
            return;

        for (int i = 0; i < _spriters.Count; ++i)
        {
            _spriters[i].SetVisible(false);
        }
    }

    public void SetVisibleLevelSprites(bool visible)
    {
        foreach (int key in _levelSprites.Keys)
        {
            _levelSprites[key].SetVisible(visible);
        }
    }

    /// <summary>
    /// Forces the town open. Its icon becomes unlocked and every level under its goal score shows
    /// the reachable badge, whether or not the earlier level was beaten. Levels at or above goal
    /// keep their sprite.
    /// </summary>
    public void SetCheat()
    {
        if (_levelSprites.Count <= 0)
        {
            return;
        }

		TownData td = LevelDataManager.GetInstance().GetTownData(_id);
		
        int spriteID = _sprite.GetSpriteIdByName("town" + td._ID + "_unlocked");
        _sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteID);
        _isPlayable = true;

        int cup_N_active = _levelSprites[1].Collection.GetSpriteIdByName("tiny_nunlocked");
        int cup_V_active = _levelSprites[1].Collection.GetSpriteIdByName("tiny_munlocked");
        foreach (int key in _levelSprites.Keys)
        {
            int levelIndex = key - 1;

            int score = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(_id, levelIndex);
            if (levelIndex >= td._levelList.Length)
                continue;

            LevelData ld = LevelDataManager.GetInstance().GetLevelData(td._levelList[levelIndex]);
            if (ld._interior)
            {
                if (score < ld._goalScore)
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_N_active);
                }
            }
            else
            {
                if (score < ld._goalScore)
                {
                    _levelSprites[key].SwitchCollectionAndSprite(_levelSprites[key].Collection, cup_V_active);
                }
            }
        }
    }

    public void CheckTownPlayable()
    {
        // A town is open when its first level is reachable, which means the previous town's last
        // level was passed. Towns numbered above SURVEY_TOWN_LIMIT also need the full-version or
        // unlocked flag.
        _isPlayable = IsLevelPlayable(0);
        if (_isPlayable && _id > GlobalVariables.SURVEY_TOWN_LIMIT)
        {
            _isPlayable = (GlobalVariables.IS_FULL_VERSION || GlobalVariables.IS_UNLOCKED) ? true : false;
        }
    }

    /// <summary>
    /// A level is reachable when the level before it was passed. For a level that is not interior,
    /// passing means any score above 0; for an interior level it means reaching _goalScore.
    /// Example: town 3, index 2 checks town 3 index 1. Town 3, index 0 steps back to town 2 and
    /// checks its last level, index Length-1. Town 1, index 0 is always reachable.
    /// </summary>
    public bool IsLevelPlayable(int levelIndex)
    {
        if (_id == 1 && levelIndex == 0)
            return true;

        int townIndex = _id;
        int levelInTownIndex = levelIndex - 1;
        if (levelInTownIndex < 0)
        {
            levelInTownIndex = 0;
            --townIndex;

            // For town 1 this branch is never reached with index 0, because the early return above
            // handles that case.
            if (townIndex > 0)
            {
                TownData prevTownData = LevelDataManager.GetInstance().GetTownData(townIndex);
                levelInTownIndex = prevTownData._levelList.Length - 1;
            }
        }
        int score = PlayerDataManager.GetInstance().GetActiveProfile().GetScore(townIndex, levelInTownIndex);
        TownData td = LevelDataManager.GetInstance().GetTownData(townIndex);
        LevelData ld = LevelDataManager.GetInstance().GetLevelData(td._levelList[levelInTownIndex]);
        if (!ld._interior)
        {
            return (score > 0) ? true : false;
        }
        else
        {
            return (score >= ld._goalScore) ? true : false;
        }
    }

    public void Update()
    {
        if (GlobalVariables.IS_WEAK_DEVICE)
            return;

        foreach (SpriterAnimatedSprite spriter in _spriters)
        {
            spriter.Update();
        }
    }

    public bool HitTest(float x, float y)
    {
        return _sprite.ColliderHitTest(x, y);
    }

    /// <summary>
    /// Returns true while the pointer is over an active, playable icon. Moving off clears the hover
    /// only when the town is not selected, so a selected town stays highlighted.
    /// </summary>
    public bool MouseMove(float x, float y)
    {
        if (!_active)
        {
            return false;
        }
        if (!_isPlayable)
        {
            return false;
        }

        if (HitTest(x, y) == true)
        {
            SetHovered(true);
            return true;
        }

        if (!_selected)
        {
            SetHovered(false);
        }

        return false;
    }

    public bool MouseDown(float x, float y)
    {
        if (!_active) 
            return false;

        bool hit = HitTest(x, y);
        _hitMouseDown = hit;

        return hit;
    }

    public bool MouseUp(float x, float y)
    {
        if (!_active) 
            return false;

        bool hit = HitTest(x, y);

        // A click counts only if the press also hit the icon and the town is playable. Otherwise
        // the method reports false, even when the release is over the icon.
        if (hit && _hitMouseDown && _isPlayable)
        {
            if (_clickedTownEvent != null)
            {
                _clickedTownEvent();
            }
        }
        else
        {
            hit = false;
        }

        // Cleared after every release so that the next click needs a fresh press.
        _hitMouseDown = false;

        return hit;
    }
    #endregion


    #region Private Methods
    private void SetHovered(bool hover)
    {
        if (hover && _currentSpriteID == _normalSpriteID)
        {
            _sprite.SwitchCollectionAndSprite(_sprite.Collection, _hovredSpriteID);
            _currentSpriteID = _hovredSpriteID;
        }
        else if (!hover && _currentSpriteID == _hovredSpriteID)
        {
            _sprite.SwitchCollectionAndSprite(_sprite.Collection, _normalSpriteID);
            _currentSpriteID = _normalSpriteID;
        }
    }

    public void ScaleIcon(float f)
    {
        // Skips repeated calls with the same factor. _prevScale starts at 1, so ScaleIcon(1) does
        // nothing until another scale has been applied.
        if (_prevScale == f)
            return;
        _sprite.SetScale(f);
        _prevScale = f;
    }

    public void SetSelected(bool val)
    {
        if (_selected == val)
            return;

        // Deselecting drops the hover look; selecting applies it. A call with the current value
        // changes nothing.
        if (_selected && !val)
        {
            SetHovered(false);
        }
        else
        {
            SetHovered(true);
        }
        _selected = val;
    }
    #endregion
}
