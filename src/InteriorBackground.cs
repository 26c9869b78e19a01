/*
 * Builds and manages one scene background under a single root object named "background". Load
 * picks an interior or graveyard prefab by town name and places it as the first child of the root.
 * It derives the floor height and depth values that it stores in GlobalVariables, then sets the
 * depth of its sprites. It then adds an optional "_fx" effects prefab, whose sprites can blink,
 * slide or play Spriter animations according to settings in their names, and on HD an "_ext"
 * extender prefab. Later lookups go through the remembered layer names, and StartMorningFade and
 * ShakeBG need SetupMorningAssets and CreateBGMover to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;


public class InteriorBackground {
    //////////////////////////////////////////
    #region VARIABLES

    // game objects
    public GameObject _gameObject = null;
    public GMSprite _skySprite = null;

    // private
    private string _lastLoaded;
    /// <summary>
    /// Child names of the effects and extender layers, used with FindChild to reach them later;
    /// Initialize empties the effects name, but the extender name keeps its last value.
    /// </summary>
    private string _effectsObjectLoaded;
    private string _extenderLoaded;
    
    private Mover _bgMover = null;
    private MorningFade _morning = null;
    private Sunrays _sunRays = null;

    /// <summary>
    /// Spriter animations created by SetupSpriters; UpdateSpriters advances them and Reset empties
    /// the list.
    /// </summary>
    private List<SpriterAnimatedSprite> _animatedSprites;
    private GMParticles _morningParticles = null;

    #endregion
    //////////////////////////////////////////
    #region INITIALIZATION

    private InteriorBackground() {
        Initialize();
    }

    /////////////////////////////////////////

    private static InteriorBackground SINGLE_INSTANCE = null;
    /// <summary>
    /// Creates the shared instance on first use; the constructor is private, so this is the only
    /// way to obtain one.
    /// </summary>
    public static InteriorBackground GetInstance() {
        if (SINGLE_INSTANCE == null) {
            SINGLE_INSTANCE = new InteriorBackground();
        }
        return SINGLE_INSTANCE;
    }

    /// <summary>
    /// Reuses the existing root if there is one, and clears the remembered main and effects layer
    /// names, the sky sprite and the animation list.
    /// </summary>
    public void Initialize() {
        if (_gameObject == null) {
            _gameObject = new GameObject();
        }
        _gameObject.name = "background";
        _lastLoaded = string.Empty;
        _effectsObjectLoaded = string.Empty;
        _skySprite = null;
        _animatedSprites = new List<SpriterAnimatedSprite>();
    }
	
    /// <summary>
    /// The hierarchy is torn down only when the last loaded background is still found under the
    /// root; the effects layer has its own destroy step for the case where it is present without
    /// that background.
    /// </summary>
    public void Reset() {
        Transform _firstBackground = _gameObject.transform.FindChild(_lastLoaded);
        Transform _effectsBG = _gameObject.transform.FindChild(_effectsObjectLoaded);
        if( _firstBackground != null ) {
            // Every child is destroyed and detached, not only the background, so the next
            // background loaded becomes child 0, which ControlLayering and CreateBGMover depend on.
            foreach (Transform _child in _gameObject.transform) {
                UnityEngine.Object.Destroy(_child.gameObject);
            }
            _gameObject.transform.DetachChildren();
        }
        if( _effectsBG != null ) {
            UnityEngine.Object.Destroy(_effectsBG.gameObject);
        }
        _animatedSprites.Clear();
    }

    #endregion
    //////////////////////////////////////////
    #region LOADING
	
    public void Load(string townName, bool interior = true) {
        // A destroyed root compares equal to null in Unity, so a Load after Destroy builds a fresh
        // root here.
        if (_gameObject == null) {
            Initialize();
        }
        Reset();

        Debug.Log("Loading : " + townName);

        // With interior set to false the prefab comes from the Graveyard folder, e.g. town3
        // becomes GMPrefabs/Backgrounds/Graveyard/town3.
        string _townDir = (interior == true) ? @"Interior/" : @"Graveyard/";
        string _filename = @"GMPrefabs/Backgrounds/" + _townDir + townName;
        GameObject _background = (GameObject) UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab(_filename));
        Assertion.AssertNotNull(_background, townName);
        _background.name = townName;
        _background.transform.parent = _gameObject.transform;
        // GetChildObject, AdjustPosition and PrepareSky reach the main layer through this name.
        _lastLoaded = _background.name;
		
		// find the door and floor
		Transform _door = _background.transform.FindChild("door");
        // A "door" child marks the floor: its sprite is hidden, an empty "animated door" object is
        // handed to Door at its place, and its local y becomes the floor height.
        if( _door != null ) {
            (_door.gameObject.GetComponent<GMSprite>()).SetVisible(false);
            GameObject _animatedDoor = new GameObject();
            _animatedDoor.transform.parent = _background.transform;
            _animatedDoor.name = "animated door";
            _animatedDoor.transform.position = _door.localPosition;

            GlobalVariables.FLOORY = ScreenUtils.WorldToScreenY(_door.localPosition.y);
		
            Door.GetInstance().SetupDoor(_animatedDoor);
            // The position is applied again after SetupDoor, so the object ends at the door
            // marker's spot even if setup moved it.
            _animatedDoor.transform.position = _door.localPosition;

        } else {
            // Without a door the floor defaults to world y 0.7.
            GlobalVariables.FLOORY = ScreenUtils.WorldToScreenY(0.7f);
        }
        GlobalVariables.FLOORY_WORLD = ScreenUtils.ScreenToWorldY(GlobalVariables.FLOORY);
        // Depth per screen pixel scales with 768 / SCREENHEIGHT, so FLOORZ depends only on where
        // the floor sits as a fraction of screen height, not on the resolution.
        GlobalVariables.Z_MULTIPLIER = 768.0f / GlobalVariables.SCREENHEIGHT * 0.01f;
        // Example: with SCREENHEIGHT 768 the multiplier is 0.01, so a floor at screen y 500 gives
        // FLOORZ (768 - 500) * 0.01 = 2.68.
        GlobalVariables.FLOORZ = (GlobalVariables.SCREENHEIGHT - GlobalVariables.FLOORY) * GlobalVariables.Z_MULTIPLIER;
			

        // processing here
        tk2dSprite[] _spriteList = _background.GetComponentsInChildren<tk2dSprite>();
        for( int _i = 0; _i < _spriteList.Length; ++_i ) {
            string _name = _spriteList[_i].gameObject.name;
            // mainbg, sky and any name beginning with 'g' (which takes in the glow, gmove, gfiller
            // and g_morning sprites) keep their prefab depth; every other sprite gets a z from
            // GetAdjustedLayer based on its half-height in screen pixels.
            if( _name != "mainbg" && _name != "sky" && _name[0] != 'g') {
                ScreenUtils.AdjustLayeringForSprite(_spriteList[_i], 0, 0);
                float _z = ScreenUtils.GetAdjustedLayer(
                    _spriteList[_i].gameObject,
                    _spriteList[_i].GetBounds().extents.y * GlobalVariables.SCREENHEIGHT,
                    .33f);
                // Every sprite except the wall is kept past the floor plane on the negative side:
                // a z above -FLOORZ becomes -(FLOORZ + 0.001), e.g. -2.681 for FLOORZ 2.68.
                if( _spriteList[_i].gameObject.name != "wall" && _z > -1.0f * GlobalVariables.FLOORZ ) {
                    _z = -1.0f * (0.001f + GlobalVariables.FLOORZ);
                }
                Vector3 _pos = _spriteList[_i].transform.localPosition;
                _pos.z = _z;
                _spriteList[_i].transform.localPosition = _pos;
            }

            // disable the filler products that don't have any space
            if( !GlobalVariables.IS_WEAK_DEVICE && _name.Contains("gfiller_temp") ) {
                _spriteList[_i].gameObject.SetActive(false);
            }
        }
		
		// distance from wall initially needs to be adjusted
		Transform _wall = _background.transform.FindChild("wall");
		if(_wall != null)
		{
			tk2dSprite _wallSprite = _wall.gameObject.GetComponent<tk2dSprite>();
			if(_wallSprite != null)
			{
				Vector3 _wallPos = _wallSprite.gameObject.transform.localPosition;
				// The wall is set to exactly -FLOORZ, without the 0.001 offset the other sprites
				// get.
				_wallPos.z = -1.0f * GlobalVariables.FLOORZ;
				_wallSprite.gameObject.transform.localPosition = _wallPos;
			}
		}

        // special hack for the borrowed backgrounds of town 11
        if (townName == "town11") {
            // town11 keeps its own main prefab but takes its effects and extender prefabs from
            // town1's path.
            _filename = @"GMPrefabs/Backgrounds/" + _townDir + "town1";
        }
        // load extra goodies
        LoadExtraEffects(_filename);
        LoadExtenders(_filename);
    }

    /// <summary>
    /// Skipped on weak devices. Otherwise loads the optional &lt;path&gt;_fx prefab as child
    /// "bg_effects"; if that prefab is missing it logs a warning and sets up no glow, movement or
    /// Spriter animation.
    /// </summary>
    private void LoadExtraEffects(string filename) {
        if( GlobalVariables.IS_WEAK_DEVICE ) {
            return;
        }

        filename += "_fx";
        var _glowPrefab = PrefabManager.GetInstance().GetPrefab(filename);
        GameObject _glow = (_glowPrefab != null) ? (GameObject)UnityEngine.Object.Instantiate(_glowPrefab) : null;

        if( _glow == null ) {
            Debug.LogWarning(" Cannot find " + filename);
            return ;
        }

        _glow.name = "bg_effects";
        _effectsObjectLoaded = _glow.name;
        _glow.transform.parent = _gameObject.transform;

        // processing here
        tk2dSprite[] _spriteList = _glow.GetComponentsInChildren<tk2dSprite>();
        for( int _i = 0; _i < _spriteList.Length; ++_i ) {
            // Same depth rules as the main layer, except that mainbg is not excluded here.
            if (_spriteList[_i].gameObject.name != "sky" && _spriteList[_i].gameObject.name[0] != 'g') {
                ScreenUtils.AdjustLayeringForSprite(_spriteList[_i], 0, 0);
                float _z = ScreenUtils.GetAdjustedLayer(
                    _spriteList[_i].gameObject,
                    _spriteList[_i].GetBounds().extents.y * GlobalVariables.SCREENHEIGHT,
                    .33f);
                if( _spriteList[_i].gameObject.name != "wall" && _z > -1.0f * GlobalVariables.FLOORZ ) {
                    _z = -1.0f * (0.001f + GlobalVariables.FLOORZ);
                }
                Vector3 _pos = _spriteList[_i].transform.localPosition;
                _pos.z = _z;
                _spriteList[_i].transform.localPosition = _pos;
            }
        }

        // Glow and movement setup work only on the effects sprites, and SetupSpriters only on the
        // effects layer's children, so these animations come from the _fx prefab and never from
        // the main one.
        SetupGlowComponents(_spriteList);
        SetupMoveComponents(_spriteList);
        SetupSpriters();
    }

    /// <summary>
    /// On HD only, adds the &lt;path&gt;_ext prefab as child "bg_extender"; PrepareSky and
    /// SetupMorningAssets later re-parent its sky and morning pieces.
    /// </summary>
    private void LoadExtenders(string filename) {

        if (!GlobalVariables.IS_HD) { // only for HD
            return;
        }

        filename += "_ext";
        GameObject _extender = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab(filename));

        _extender.name = "bg_extender";
        _extenderLoaded = _extender.name;
        _extender.transform.parent = _gameObject.transform;
    }

    /// <summary>
    /// Sets the z of a named child of the main background. It takes root child 0 to be that
    /// background, which depends on Reset having detached the previous children before Load added
    /// it.
    /// </summary>
    public void ControlLayering(string item, float z) {
        // find the town background
        GameObject _town = (_gameObject.transform.GetChild(0)).gameObject;
        Transform _story = _town.transform.FindChild(item);
        if(_story != null) {
            Vector3 _itemPos = (_story.gameObject.transform.localPosition);
            _itemPos.z = z;
            _story.gameObject.transform.localPosition = _itemPos;
        }
    }


    /// <summary>
    /// Finds the "sky" sprite and stores it in _skySprite, looking in the effects layer for
    /// interior scenes and in the main background otherwise. On HD, extender sprites with "sky" in
    /// their names are parented under it so they follow it.
    /// </summary>
    public void PrepareSky() {
        // we will no longer load sky for interior if on weak device
        if( GlobalVariables.IS_WEAK_DEVICE &&
            LevelManager.GetInstance().IsInteriorScene() ) {
            return ;
        }

        string _bgIdentifier = _lastLoaded;
        if( LevelManager.GetInstance().IsInteriorScene() ) {
            _bgIdentifier = _effectsObjectLoaded;
        }

        Transform _backgroundLayer = _gameObject.transform.FindChild(_bgIdentifier);
        Transform _skyObject = _backgroundLayer.gameObject.transform.FindChild("sky");
        if( _skyObject != null ) {
            _skySprite = (_skyObject.gameObject.GetComponent<GMSprite>());
            
            if( GlobalVariables.IS_HD ) {
                Transform _extenderLayer = _gameObject.transform.FindChild(_extenderLoaded);
                if( _extenderLayer != null ) {
                    GMSprite[] _sprites = (_extenderLayer.gameObject.GetComponentsInChildren<GMSprite>());
                    for( int _i = 0; _i < _sprites.Length; ++_i ) {
                        GameObject _object = _sprites[_i].GetGameObject();
                        if( _object.name.Contains("sky") ) {
                            _object.transform.parent = _skySprite.GetGameObject().transform;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks only in the main background layer; returns null when no background is found or the
    /// name is not found under it.
    /// </summary>
    public GameObject GetChildObject(string name) {
        Transform _backgroundLayer = _gameObject.transform.FindChild(_lastLoaded);
        if( _backgroundLayer == null ) {
            return null;
        }
        Transform _skyObject = _backgroundLayer.gameObject.transform.FindChild(name);
        if(_skyObject != null) {
            return _skyObject.gameObject;
        }
        return null;
    }
	

    /// <summary>
    /// Takes the first root child whose name contains "town", falling back to child 0 when none
    /// does, then re-parents one named child of it under another. If either one is missing, it logs
    /// which and changes nothing.
    /// </summary>
    public void AssignChildToParent(string child, string parent) {
        int _townBG = 0;
        for(int _i = 0; _i < _gameObject.transform.GetChildCount(); ++_i) {
            if(_gameObject.transform.GetChild(_i).gameObject.name.Contains("town")) {
                _townBG = _i;
                break;
            }
        }
	    GameObject _town = (_gameObject.transform.GetChild(_townBG)).gameObject;
        Transform _childXform = _town.transform.FindChild(child);
        Transform _parentXform = _town.transform.FindChild(parent);

        if(_childXform == null || _parentXform == null) {
            if(_childXform == null) {
                Debug.Log("childXform null");
            }
            if(_parentXform == null) {
                Debug.Log("parentXform null");
            }
            return;
        }

        _childXform.parent = _parentXform;
    }

    /// <summary>
    /// Uses the same town-child search as AssignChildToParent; the flag is applied with SetActive,
    /// so hiding a sprite also deactivates its components and children.
    /// </summary>
    public void SetSpriteVisible(string spriteName, bool visible) {
        int _townBG = 0;
        for(int _i = 0; _i < _gameObject.transform.GetChildCount(); ++_i) {
            if(_gameObject.transform.GetChild(_i).gameObject.name.Contains("town")) {
                _townBG = _i;
                break;
            }
        }
	    GameObject _town = (_gameObject.transform.GetChild(_townBG)).gameObject;

        Transform _xform = _town.transform.FindChild(spriteName);
        if( _xform != null ) {
            _xform.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Adds the offset to the current local position, so repeated calls accumulate.
    /// </summary>
    public void AdjustPosition(string objectName, Vector3 localAdjustment) 
    {
        Transform _backgroundLayer = _gameObject.transform.FindChild(_lastLoaded);
        Transform _adjustObject = _backgroundLayer.gameObject.transform.FindChild(objectName);
        if( _adjustObject != null ) {
            Vector3 _oldPos = _adjustObject.localPosition;
            _oldPos += localAdjustment;
            _adjustObject.localPosition = _oldPos;
        }
    }

    /// <summary>
    /// Same as AdjustPosition but for the extender layer; does nothing when there is no extender.
    /// </summary>
    public void AdjustPositionExtender(string objectName, Vector3 localAdjustment) 
    {
        Transform _extenderLayer = _gameObject.transform.FindChild(_extenderLoaded);
        if(_extenderLayer != null) {
            Transform _adjustObject = _extenderLayer.gameObject.transform.FindChild(objectName);
            if( _adjustObject != null ) {
                Vector3 _oldPos = _adjustObject.localPosition;
                _oldPos += localAdjustment;
                _adjustObject.localPosition = _oldPos;
            }
        }
    }

    /// <summary>
    /// Adds a Mover to the main background with a closed path: the start, 0.08 up, 0.10 below the
    /// start, then back. From y 0 it visits 0, 0.08, -0.10 and 0 at speed 2. Each call adds another
    /// Mover component.
    /// </summary>
    public void CreateBGMover() {
        GameObject _bg = (_gameObject.transform.GetChild(0)).gameObject;

        _bgMover = _bg.AddComponent<Mover>();
        List<Vector3> _path = new List<Vector3>();
        Vector3 _pos = _bg.transform.localPosition;
        Vector3 _a = _pos;
        _a.y += 0.08f;
        Vector3 _b = _pos;
        _b.y -= 0.10f;
        _path.Add(_pos);
        _path.Add(_a);
        _path.Add(_b);
        _path.Add(_pos);
        _bgMover.SetPath(_path);
        _bgMover.SetSpeed(2);
    }

    /// <summary>
    /// _bgMover is assigned only by CreateBGMover, which must run first.
    /// </summary>
    public void ShakeBG() {
        _bgMover.StartMover();
    }

    /// <summary>
    /// Builds a "morning" object whose MorningFade lasts the graveyard constant time_till_morning.
    /// It feeds the fade up to four town-layer sprites, g_morning_1 to g_morning_4, and stops at
    /// the first missing number.
    /// </summary>
    public void SetupMorningAssets() {
        int _townBG = 0;
        for(int _i = 0; _i < _gameObject.transform.GetChildCount(); ++_i) {
            if(_gameObject.transform.GetChild(_i).gameObject.name.Contains("town")) {
                _townBG = _i;
                break;
            }
        }
	    GameObject _town = (_gameObject.transform.GetChild(_townBG)).gameObject;

		const string _morningPrefix = "g_morning_";
		
		GameObject _obj = new GameObject();
		_obj.name = "morning";
		_obj.transform.parent = _gameObject.transform;
		_morning = _obj.AddComponent<MorningFade>();
		_morning.SetDuration(GMDataManager.GetInstance().GetGraveyardConstant("time_till_morning"));

        GameObject _parent = null;
		for(int _i = 1; _i < 5; ++_i) {
            Transform _morningSprite = _town.transform.FindChild(_morningPrefix + _i.ToString());
            if(_morningSprite == null) {
                break;
            }
            GMSprite _sprite = _morningSprite.gameObject.GetComponent<GMSprite>();
            _morning.AddSprite(_sprite);
            // The first morning sprite becomes the parent of the HD extender morning sprites, so
            // they move with it.
            if( _i == 1 ) {
                _parent = _sprite.GetGameObject();
            }
		}

        if( GlobalVariables.IS_HD ) {
            Transform _extenderLayer = _gameObject.transform.FindChild(_extenderLoaded);
            if( _extenderLayer != null ) {
                GMSprite[] _sprites = (_extenderLayer.gameObject.GetComponentsInChildren<GMSprite>());
                for( int _i = 0; _i < _sprites.Length; ++_i ) {
                    // Extender sprites join the fade even when there is no g_morning_1 to parent
                    // them.
                    if( _sprites[_i].name.Contains("morning") ) {
                        if( _parent != null ) {
                            _sprites[_i].GetGameObject().transform.parent = _parent.transform;
                        }
                        _morning.AddSprite(_sprites[_i]);
                    }
                }
            }
        }

        // Particles and sun rays are created here; StartMorningFade starts whichever of them
        // exist.
        SetupMorningParticles();

        CreateSunRays();
    }

    public void StartMorningFade() {
        if(_morning != null) {
            _morning.StartFadeIn();
        }

        if( _morningParticles != null ) {
            _morningParticles.Play();
        }
        if( _sunRays != null ) {
            _sunRays.StartRays();
        }
    }

    /// <summary>
    /// Town 1 parents the sparkles to the root, and town 2 to the main layer's sky child at a small
    /// downward and z offset; other towns get none. The sparkles stay stopped until
    /// StartMorningFade.
    /// </summary>
    public void SetupMorningParticles() {
        if( GlobalVariables.IS_WEAK_DEVICE ) {
            return ;
        }

        if( LevelManager.GetInstance()._townID == 1 ) {
            _morningParticles = new GMParticles(@"morning_sparkles");
            _morningParticles._gameObject.transform.parent = _gameObject.transform;
            _morningParticles.Stop();
        }
        else if( LevelManager.GetInstance()._townID == 2) {
            _morningParticles = new GMParticles(@"morning_sparkles");
            _morningParticles._gameObject.transform.parent = GetChildObject("sky").transform;
            _morningParticles._gameObject.transform.localPosition = new Vector3(0.0f, -0.2f, -0.2f);
            _morningParticles.Stop();
        }
        else {
            _morningParticles = null;
        }
    }

    /// <summary>
    /// Every town except town 2 gets a sunrays prefab under the root, with a Sunrays component that
    /// StartMorningFade starts.
    /// </summary>
    public void CreateSunRays() {
        // not for town 2
        if( LevelManager.GetInstance()._townID == 2 ) {
            return ;
        }

        GameObject _sun = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab(@"GMPrefabs/GameElements/sunrays"));
        _sun.transform.parent = _gameObject.transform;
        _sun.name = "sunrays";
        _sunRays = _sun.AddComponent<Sunrays>();
    }


    #endregion
    //////////////////////////////////////////
    #region COMPONENTS

    private void SetupGlowComponents(tk2dSprite[] spriteList) {
        if(GlobalVariables.IS_WEAK_DEVICE) {
            return;
        }
        // Sprites with "glow" in their name get a Blinker; underscore fields 2 and 3 set the base
        // cycle and break times, both defaulting to 1. For example, "glow_a_1.5_2" gets a cycle of
        // 1.5 to 2.5 and a break of 2 to 4 once the random amounts are added, and any name
        // containing "glowr" runs reversed.
        for(int _i = 0; _i < spriteList.Length; ++_i) {
            if(spriteList[_i].gameObject.name.Contains("glow")) {
                string[] _split = spriteList[_i].gameObject.name.Split('_');
                float _bottom = 1.0f;
                float _top = 1.0f;
                if(_split.Length > 2) {
                    // Parsing uses the invariant culture, so '.' is the decimal separator whatever
                    // the device's locale; a non-numeric field makes float.Parse throw.
                    _bottom = float.Parse(_split[2], CultureInfo.InvariantCulture);
                }
                if(_split.Length > 3) {
                    _top = float.Parse(_split[3], CultureInfo.InvariantCulture);
                }
                Blinker _blinker = spriteList[_i].gameObject.AddComponent<Blinker>();
                _blinker._minAlpha = 0.0f;
                _blinker._cycle = _bottom + UnityEngine.Random.value * 1.0f;
                _blinker._cycleBreak = _top + UnityEngine.Random.value * 2.0f;
                _blinker.StartBlinkerRandom(UnityEngine.Random.value * 0.9f);
                _blinker._reverse = spriteList[_i].gameObject.name.Contains("glowr");

            }
        }
    }

    /// <summary>
    /// Sprites whose names contain "gmove" slide along x from 1.6 to -1.6, or from -1.6 to 1.6 when
    /// field 2 is negative, keeping their y and z; field 3 sets the speed, defaulting to 1. This
    /// runs only from LoadExtraEffects, so weak devices never reach it.
    /// </summary>
    private void SetupMoveComponents(tk2dSprite[] spriteList) {
        for(int _i = 0; _i < spriteList.Length; ++_i) {
            if(spriteList[_i].gameObject.name.Contains("gmove")) {
                string[] _split = spriteList[_i].gameObject.name.Split('_');
                float _leftright = 1.0f;
                float _speed = 1.0f;
                if(_split.Length >= 3) {
                    _leftright = float.Parse(_split[2], CultureInfo.InvariantCulture);
                }
                if(_split.Length >= 4) {
                    _speed = float.Parse(_split[3], CultureInfo.InvariantCulture);
                }
                tk2dSprite _sprite = spriteList[_i];
                Mover _mover = _sprite.gameObject.AddComponent<Mover>();
                Vector3 _pos = _sprite.gameObject.transform.localPosition;
                List<Vector3> _path = new List<Vector3>();
                Vector3 _pos0 = _pos;
                _pos0.x = 1.6f;
                Vector3 _pos1 = _pos;
                _pos1.x = -1.6f;
                if(_leftright < 0) {
                    _path.Add(_pos1);
                    _path.Add(_pos0);
                }
                else {
                    _path.Add(_pos0);
                    _path.Add(_pos1);
                }
                // The loop starts where the sprite already is: the distance from the path start to
                // the current x, divided by the full 3.2 span. For example, x 0.4 with the 1.6
                // start gives |1.6 - 0.4| / 3.2 = 0.375.
                float _percent = (Mathf.Abs(_path[0].x - _pos.x)) / (Mathf.Abs(_path[1].x - _path[0].x));
                _mover.SetSpeed(_speed);
                _mover.SetPath(_path);
                _mover.SetLoop(true);
                _mover.StartMoverAt(_percent);
            }
        }
    }

    /// <summary>
    /// Skipped on weak devices, and only towns 7 and 2 get Spriter animations, taken from direct
    /// children of the effects layer whose names contain "gspriter".
    /// </summary>
    public void SetupSpriters() {
        if( GlobalVariables.IS_WEAK_DEVICE ) {
            return ;
        }

        if( LevelManager.GetInstance()._townID != 7 && LevelManager.GetInstance()._townID != 2 ) {
            return ;
        }

        Transform _backgroundLayer = _gameObject.transform.FindChild(_effectsObjectLoaded);


        GameObject _background = (_backgroundLayer.gameObject);
        
        for(int _i = 0; _i < _background.transform.GetChildCount(); ++_i) {
            string _name = (_background.transform.GetChild(_i).gameObject.name);
            if(_name.Contains("gspriter")) {
                // Fields split on '-': field 1 is the skin and field 2 the folder, e.g.
                // "gspriter-blue-bird" plays folder "bird" with skin "blue"; names with fewer than
                // three fields are skipped.
                string[] _split = _name.Split('-');
                if (_split.Length < 3) {
                    continue;
                }
                string _skinName = _split[1];
                string _folderName = _split[2];
                SpriterAnimatedSprite _spriter = new SpriterAnimatedSprite(_folderName, _skinName);
                // Each animation sits at the marker object's origin and starts on a random frame.
                _spriter._gameObject.transform.parent = _background.transform.GetChild(_i).gameObject.transform;
                _spriter._gameObject.transform.localPosition = Vector3.zero;
                _spriter.PlayRandomFrame(_folderName, true);
                _animatedSprites.Add(_spriter);
            }
        }
    }

    /// <summary>
    /// Advances each animation created by SetupSpriters; none of them moves unless something calls
    /// this.
    /// </summary>
    public void UpdateSpriters() {
        for(int _i = 0; _i < _animatedSprites.Count; ++_i) {
            _animatedSprites[_i].Update();
        }
    }

    #endregion
    //////////////////////////////////////////

    public void Destroy() {
        // Drops the component references and destroys the root together with every layer; the
        // instance itself stays, and a later Load rebuilds a root.
        _sunRays = null;
        _morning = null;
        _morningParticles = null;
        _bgMover = null;

        _skySprite = null;

        UnityEngine.Object.Destroy(_gameObject);
    }
}
