/*
 * Runs the flower game's logic. A level's FlowerArrangementData places outlined flower slots and
 * fills the FlowerMenu buttons. Update counts down a timer that moves the active target from slot
 * to slot, and a menu whose flower type matches that target reports a hit. Setup or Setup_Test
 * must come after Initialize, because LoadFlowerItems indexes the sprite list that Initialize
 * creates. Sprites are pooled across rounds: existing FlowerItems are reloaded and surplus ones
 * are marked UNUSED, not destroyed. _selectionLock is set by a menu on a correct pick and cleared
 * in CurrentTargetHit; while it is set, target cycling and input both stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlowerBoquet : MonoBehaviour
{
    private MicrogamesWindow _mainWindow;

    private FlowerArrangementData _flowerData;
    /// <summary>
    /// Keyed by each child menu's _position and built once; Add throws if two child menus share a
    /// position.
    /// </summary>
    private Dictionary<FlowerMenuPos, FlowerMenu> _flowerChoices;
    private List<FlowerPositions> _flowerAnswers;
    private List<FlowerItem> _flowerSprites;

    /// <summary>
    /// The order in which targets are offered. Hit flowers are removed, so the list shrinks to
    /// empty on a win.
    /// </summary>
    private List<FlowerItem> _flowerChoiceList;
    /// <summary>
    /// Index into _flowerChoiceList of the current target; -1 before the first target is chosen.
    /// </summary>
    private int _activeFlowerIdx = -1;

    /// <summary>
    /// Seconds left before the target moves on. It is refilled from the data's interval each time a
    /// new target is chosen.
    /// </summary>
    private float _currentIntervalTime;
    private bool _playing;
    private bool _selectionLock;

    public float GameTime {
        get { return _flowerData.gameTime; }
    }

    public void SetMainWindow(MicrogamesWindow window) {
        _mainWindow = window;
    }

    public void Initialize()
    {
        InitializeSprites();

        if (_flowerAnswers == null) {
            _flowerAnswers = new List<FlowerPositions>();
        }
        
        if (_flowerSprites == null) {
            _flowerSprites = new List<FlowerItem>();
        }
    }

    private void InitializeSprites()
    {
        if (_flowerChoices == null) {
            _flowerChoices = new Dictionary<FlowerMenuPos, FlowerMenu>();

            // Passing true also collects menus whose objects are currently inactive.
            foreach (FlowerMenu pos in gameObject.GetComponentsInChildren<FlowerMenu>(true))
            {
                _flowerChoices.Add(pos._position, pos);                
                pos.Initialize(this);
            }
        }        
    }  

    public void Setup_Test(int testLevel)
    {
        _flowerData = MicrogameManager.GetInstance().GetFlowerData(testLevel);                
        SetupFlowerArrangement();                
    }

    public void Setup(Zombie zombie)
    {
        _flowerData = MicrogameManager.GetInstance().GetFlowerData(zombie.GetCurrentActivity()._activityVariable);
        SetupFlowerArrangement();
    }

    private void SetupFlowerArrangement()
    {
        LoadFlowerItems();
        SetupMenu();
        Show();
        GetNextTargetItem(false);
    }

    private void LoadFlowerItems()
    {        
        string path = "GMPrefabs/Microgame_phone/FlowerItem";
        // Overrides the shared static collection, so FlowerItem sprite lookups use the phone
        // collection.
        FlowerMenu.FLOWER_COLLECTION = "SpriteCollections/microgames_phone/flower_phone";

        int pos = 0;
        foreach (FlowerPositions item in _flowerData.flowers) {
            pos++;            
            // pos is 1-based here, so a pooled sprite exists at pos-1. For example, with 3 pooled
            // sprites and 5 flowers, indices 0 to 2 are reloaded and two more sprites are
            // instantiated.
            if (pos <= _flowerSprites.Count) {
                _flowerSprites[pos-1].Load(item);
            } else {
                GameObject gObj = (GameObject)(Object.Instantiate(PrefabManager.GetInstance().GetPrefab(path)));                
                gObj.name = item.type.ToString();
                gObj.transform.parent = gameObject.transform;
                FlowerItem fItem = gObj.GetComponent<FlowerItem>();
                fItem.Load(item);
                _flowerSprites.Add(fItem);
            }
        }

        // After the loop, pos equals the number of flowers. Any pooled sprite past that point is
        // marked UNUSED, e.g. indices 3 and 4 when 5 pooled sprites meet a 3-flower level.
        for (; pos < _flowerSprites.Count; pos++) {
            _flowerSprites[pos].SetState(FlowerItem.FlowerState.UNUSED);
        }

        // Reset so that the first GetNextTargetItem call lands on index 0.
        _activeFlowerIdx = -1;
        LoadChoiceList();
    }

    private void LoadChoiceList()
    {  
        if (_flowerChoiceList == null) {
            _flowerChoiceList = new List<FlowerItem>();
        } else {
            _flowerChoiceList.Clear();
        }
        
        // Only sprites loaded this round take part; Load has just put them in HIDDEN, while
        // leftovers stay UNUSED.
        List<FlowerItem> baseList = new List<FlowerItem>();
        foreach (FlowerItem item in _flowerSprites) {
            if (item.CurrentState != FlowerItem.FlowerState.UNUSED) {
                baseList.Add(item);
            }
        }

        int baseCount = baseList.Count;
        for (int i = 0; i < baseCount; i++) {
            // With randomizeSequence, each pick draws from what remains, giving a shuffled order
            // without repeats. Otherwise the data's flower order is kept.
            if (_flowerData.randomizeSequence) {
                int randomIdx = Random.Range(0, baseList.Count);
                _flowerChoiceList.Add(baseList[randomIdx]);
                baseList.RemoveAt(randomIdx);
            } else {
                _flowerChoiceList.Add(baseList[0]);
                baseList.RemoveAt(0);
            }
        }
    }

    private void SetupMenu()
    {
        if (_flowerData.randomizeMenu) {
            // The random branch fills every menu position from the data's items without repeats,
            // so it needs at least as many menu items as there are menus. The fixed branch sets
            // only the positions the data names.
            List<FlowerMenuItem> baseList = new List<FlowerMenuItem>(_flowerData.menuItems.Values);

            foreach (FlowerMenuPos key in _flowerChoices.Keys) {
                int randomIdx = Random.Range(0, baseList.Count);
                _flowerChoices[key].Setup(baseList[randomIdx]);
                baseList.RemoveAt(randomIdx);
            }
        } else {
            foreach (FlowerMenuPos key in _flowerData.menuItems.Keys) {
                _flowerChoices[key].Setup(_flowerData.menuItems[key]);
            }
        }
    }

    public void Show()
    {
        // Only menus whose positions appear in the data get Show; the others keep their current
        // visibility.
        foreach (FlowerMenuPos key in _flowerData.menuItems.Keys) {
            _flowerChoices[key].Show();
        }

        foreach (FlowerItem item in _flowerSprites) {
            item.SetParticlePosition();
            item.Show();
        }
    }

    public void Shown()
    {
        foreach (FlowerMenuPos key in _flowerData.menuItems.Keys) {
            _flowerChoices[key].Shown();
        }

        // Update starts counting down only from here, so target cycling begins once the window has
        // been shown.
        _playing = true;
    }
      
    public bool MouseDown(float x, float y)
    {
        // Input is ignored once the window's end flag is set, and while a correct icon is still
        // flying to its slot.
        if (_mainWindow._endFlag || _selectionLock) {
            return false;
        }

        // The first menu that reports a hit consumes the press.
        foreach (FlowerMenu menu in _flowerChoices.Values) {
            if (menu.MouseDown(x, y)) {
                return true;
            }
        }

        return false;
    }

    public void MouseMove(float x, float y)
    {
        if (_mainWindow._endFlag || _selectionLock) {
            return;
        }

        foreach (FlowerMenu menu in _flowerChoices.Values) {
            menu.MouseMove(x, y);
        }
    }

    public bool MouseUp(float x, float y)
    {
        if (_mainWindow._endFlag || _selectionLock) {
            return false;
        }

        foreach (FlowerMenu menu in _flowerChoices.Values) {
            if (menu.MouseUp(x, y)) {
                return true;
            }
        }

        return false;
    }

    private void Update()
    {        
        if (_playing && !_selectionLock) {            
            // For example, with an interval of 2, the target moves on after about 2 seconds
            // without a correct pick.
            _currentIntervalTime -= Time.deltaTime;

            if (_currentIntervalTime <= 0) {                
                GetNextTargetItem(true);
            }
        }
    }

	/// <summary>
	/// hidePrevious is false at setup, when nothing is active yet, and after a hit, when that
	/// flower is already SHOWN and removed. After a timeout, the missed target goes back to its
	/// outline. Past the end of the list the index wraps: with 3 flowers left, index 2 moves on to
	/// 0.
	/// </summary>
	private void GetNextTargetItem(bool hidePrevious)
    {
		if (_activeFlowerIdx != -1 && hidePrevious) {
			_flowerChoiceList[_activeFlowerIdx].SetState(FlowerItem.FlowerState.HIDDEN);
		}

		_activeFlowerIdx++;
		if (_activeFlowerIdx >= _flowerChoiceList.Count) {
			_activeFlowerIdx = 0; //loop around to the beginning.
		}

		_flowerChoiceList[_activeFlowerIdx].SetState(FlowerItem.FlowerState.ACTIVE);
		_currentIntervalTime = _flowerData.interval;
    }

    public Vector2 GetCurrentTargetPosition()
    {
        // Stays zero when there is no valid target; a menu then flies its icon toward that point.
        Vector2 retVal = Vector3.zero;

        if (_activeFlowerIdx != -1 && _activeFlowerIdx < _flowerChoiceList.Count) {
            retVal = _flowerChoiceList[_activeFlowerIdx].GetAbsolutePosition();
        }

        return retVal;
    }

    public FlowerType GetCurrentTargetType()
    {
        // NONE when there is no target. It never matches, because FlowerSelected rejects a NONE
        // menu type.
        FlowerType retVal = FlowerType.NONE;

        if (_activeFlowerIdx != -1 && _activeFlowerIdx < _flowerChoiceList.Count) {
            retVal = _flowerChoiceList[_activeFlowerIdx].Type;
        }

        return retVal;
    }

    public void SetTargetSelectionLock()
    {
        _selectionLock = true;
    }

    /// <summary>
    /// Called by the menu once the correct icon arrives. The flower turns fully shown with its
    /// burst and leaves the rotation. Finally the lock is released, so input and the timer resume.
    /// </summary>
    public void CurrentTargetHit()
    {
        _flowerChoiceList[_activeFlowerIdx].SetState(FlowerItem.FlowerState.SHOWN);
        _flowerChoiceList.RemoveAt(_activeFlowerIdx);

        // An empty list means every flower in the level has been placed: play stops and the window
        // records the win.
        if (_flowerChoiceList.Count == 0) {
            _playing = false;
            _mainWindow.MicrogameWon();
            _mainWindow.PlayDefaultUltraLoca();
            
            // achievement
            AchievementManager.GetInstance().Trigger( AchievementTriggerType.MIC_FLOWER );
        } else {
            GetNextTargetItem(false);
        }

        _selectionLock = false;
    }
}
