/*
 * Shows one of three animated popups (level start, upgrade or gate termination, or level end) from
 * a prefab placed under a "Level_Popup" root. SetType must run before StartIntro: it resets state,
 * swaps in the new prefab inactive, and has PrepareAnimations attach one clip per named part and
 * wire the bg part's animation event to EndPopup. For the end popup, that event switches the
 * handler to HidePopup and starts lighting bulbs one at a time from Update while the text dims.
 * Other popups hide at once. HidePopup deactivates the root and raises _endPopupEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LevelPopupType {
    GATE_TERMINATION_POPUP = 0,
    END_POPUP,
    START_POPUP,
    /// <summary>
    /// Shares value 0 with GATE_TERMINATION_POPUP, so the two are indistinguishable and take the
    /// same branches everywhere.
    /// </summary>
    UPGRADE_POPUP = GATE_TERMINATION_POPUP
}

public class LevelPopup {

    // events
    public delegate void EndPopupEvent();

    // game objects
    public GameObject _gameObject = null;
    public LevelPopupType _type;

    public EndPopupEvent _endPopupEvent = null;
    private Dictionary<string, GameObject> _animationObjects;

    private const float _END_POPUP_TIME = 2.0f;


    /// <summary>
    /// Clip names in load order; PrepareAnimations pairs each one with the part name at the same
    /// index.
    /// </summary>
    private List<string> _clipNames = new List<string>();

    // bulb stuff
    private List<GMSprite> _bulbs = null;
    private List<GMSprite> _offTexts = null;
    private GameObject _bulbParent = null;
    /// <summary>
    /// Seconds between one bulb lighting and the next.
    /// </summary>
    private const float _BULB_DELAY = 0.092f;
    private float _timer = 0.0f;

    private bool _hideBulbs = false;
    private int _bulbIndex = 0;
    private Color _color = new Color(1, 1, 1, 1);

    private bool _paused = false;

    /////////////////////////////////////////////

    public LevelPopup() { }

    #region SINGLETON
    private static LevelPopup SINGLE_INSTANCE = null;
    public static LevelPopup GetInstance() {
        if( SINGLE_INSTANCE == null ) {
            SINGLE_INSTANCE = new LevelPopup();
        }
        return SINGLE_INSTANCE;
    }
	#endregion

    #region INITIALIZATION AND LOADING
    /// <summary>
    /// Creates a new root on every call; SetType calls it only when there is none.
    /// </summary>
    public void Initialize() {
        _gameObject = new GameObject();
        _gameObject.name = "Level_Popup";
    }
    /// <summary>
    /// Returns bulb, timer and color state to their starting values, builds a new bulb list and
    /// empties the other lookups.
    /// </summary>
    public void Reset() {
        _bulbs = null;
        _bulbParent = null;
        _timer = 0.0f;
        _hideBulbs = false;
        _bulbIndex = 0;

        if( _bulbs != null ) {
            _bulbs.Clear();
        }
        else {
            _bulbs = new List<GMSprite>();
        }

        if( _animationObjects != null ) {
            _animationObjects.Clear();
        }
        else {
            _animationObjects = new Dictionary<string, GameObject>();
        }

        if( _clipNames != null ) {
            _clipNames.Clear();
        }

        if( _offTexts != null ) {
            _offTexts.Clear();
        }
        else {
            _offTexts = new List<GMSprite>();
        }
        _color = new Color(1, 1, 1, 1);
    }


    public void SetType(LevelPopupType popupType) {
        if(_gameObject == null) {
            Initialize();
        }
        Reset();

        // clean up here
        {
            // The previous popup is destroyed before a new one with the same name is added.
            Transform _oldPopup = _gameObject.transform.FindChild("popup_obj");
            if(_oldPopup != null) {
                UnityEngine.Object.Destroy(_oldPopup.gameObject);
                _oldPopup = null;
            }
        }

        _type = popupType;
        // The upgrade prefab is the default, so GATE_TERMINATION_POPUP and UPGRADE_POPUP both use
        // it.
        string _prefabName = "GMPrefabs/UI/UpgradePopupAnim";;
        if(_type == LevelPopupType.START_POPUP) {
            _prefabName = "GMPrefabs/UI/LevelStartPopupAnim";
        }
        else if(_type == LevelPopupType.END_POPUP) {
            _prefabName = "GMPrefabs/UI/LevelEndPopupAnim";
        }
        GameObject _template = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab(_prefabName));
        _template.name = "popup_obj";
        // The start and upgrade popups hold their text's key in a GMText; the end popup has none.
        GMText _text = _template.GetComponentInChildren<GMText>();
        if(_text != null) {
            _text.LocalizeText();
        }
        _template.transform.parent = _gameObject.transform;
        // Kept inactive until StartIntro activates the whole root.
        _template.SetActive(false);

        PrepareAnimations(_template);
    }

    private void PrepareAnimations(GameObject popupObject) {
        _animationObjects.Clear();
        _clipNames.Clear();

        List<string> _names = new List<string>();

        // preload all animations
        if( _type == LevelPopupType.START_POPUP ) {
            _clipNames.Add("levelstartmain");
            _clipNames.Add("levelstarthead");
            _clipNames.Add("levelstarttext");
            _names.Add("bg");
            _names.Add("head");
            _names.Add("textparent");
        }
        else if(_type == LevelPopupType.GATE_TERMINATION_POPUP) {
            _clipNames.Add("upgradestartmain");
            _clipNames.Add("upgradetag");
            _clipNames.Add("upgradetext");
            _names.Add("bg");
            _names.Add("tag");
            _names.Add("textparent");
        }
        else { // end popup
            // Any type other than start or gate termination is treated as the end popup, and _type
            // is set to END_POPUP.
            _type = LevelPopupType.END_POPUP;
            _clipNames.Add("levelendmain");
            _clipNames.Add("levelendtext");
            _names.Add("bg");
            _names.Add("textparent");

            // grab the bulbs
            Transform _bg = popupObject.transform.FindChild("bg");
            // Each child of bg/bulbs adds its GMSprite in child order, which is the order in which
            // the bulbs light.
            Transform _bulbs = _bg.FindChild("bulbs");
            if(_bulbs != null) {
                _bulbParent = _bulbs.gameObject;
                int _count = _bulbs.childCount;
                for(int _i = 0; _i < _count; ++_i) {
                    Transform _child = _bulbs.GetChild(_i);
                    this._bulbs.Add((_child.gameObject.GetComponent<GMSprite>()));
                }
            }
            _bulbIndex = 0;

            // find text
            Transform _textParent = popupObject.transform.FindChild("textparent");
            if(_textParent != null) {
                // Texts are looked up as text1 to textN, where N is textparent's child count.
                for(int _i = 1; _i <= _textParent.GetChildCount(); ++_i) {
                    Transform _text = _textParent.FindChild("text" + _i);
                    _offTexts.Add(_text.GetComponent<GMSprite>());
                }
            }
        }




        // A part that isn't found is skipped along with its clip, so _animationObjects can hold
        // fewer entries than _clipNames. Clips load from Resources under Animation/LevelPopups and
        // are keyed by clip name.
        for( int _i = 0; _i < _clipNames.Count; ++_i ) {
            string _clipName = _clipNames[_i];
            string _name = _names[_i];
            Transform _animationObject = popupObject.transform.FindChild(_name);
            if( _animationObject != null ) {
                AnimationClip _clip = (AnimationClip) Resources.Load("Animation/LevelPopups/" + _clipName, typeof(AnimationClip));
                _animationObject.gameObject.animation.AddClip(_clip, _clipName);
                _animationObjects.Add(_clipName, _animationObject.gameObject);

                // Index 0 is always bg; it must have an AnimationEventHandler, which calls
                // EndPopup when its animation raises the event.
                if( _i == 0 ) {
                    AnimationEventHandler _animEventHandler = _animationObject.gameObject.GetComponent<AnimationEventHandler>();
                    Assertion.AssertNotNull(_animEventHandler, ("Animation event handler for " + _name));
                    _animEventHandler._animationEvent = EndPopup;
                }
            }
        }
        _names.Clear();
    }
    #endregion

    #region REACT TO USER INPUT
    /// <summary>
    /// Activates the root and every part, then plays each part's clip. For the end popup it also
    /// hides every bulb and starts a 2 second black fade.
    /// </summary>
    public void StartIntro() {
        _gameObject.SetActiveRecursively(true);
        List<string> _animKeys = new List<string>(_animationObjects.Keys);
        for(int _i = (_animKeys.Count - 1); _i >= 0; --_i) {
            _animationObjects[_animKeys[_i]].animation.Play(_animKeys[_i]);
        }

        if( _bulbs != null && _type == LevelPopupType.END_POPUP ) {
            for( int _i = 0; _i < _bulbs.Count; ++_i ) {
                _bulbs[_i].SetVisible(false);
            }
            UIManager.GetInstance().ShowBlackFadeWithDuration(_END_POPUP_TIME);
        }
    }

    public PopupTween GetPopupTween() {
        return _gameObject.GetComponent<PopupTween>();
    }

    /// <summary>
    /// For the end popup, points the bg handler at HidePopup, so the next event bg raises closes
    /// the popup, and starts the bulb sequence. Any other popup hides at once.
    /// </summary>
    public void EndPopup() {
        if( _type == LevelPopupType.END_POPUP &&
            _bulbParent != null ) {
            Transform _animationObject = _gameObject.transform.FindChild("popup_obj");
            Transform _popup = _animationObject.FindChild("bg");
            AnimationEventHandler _animEventHandler = _popup.gameObject.GetComponent<AnimationEventHandler>();
            Assertion.AssertNotNull(_animEventHandler, "Animation event handler for level end bg");
            _animEventHandler._animationEvent = HidePopup;

            StartBulbControl();
        }
        else {
            HidePopup();
        }
    }
    public void HidePopup() {
        _gameObject.SetActive(false);

        if( _endPopupEvent != null ) {
            _endPopupEvent();
        }
    }

    /// <summary>
    /// True only while the end popup's root is active.
    /// </summary>
    public bool IsLightsOutActive() {
        if(_gameObject == null) {
            return false;
        }
        return (_gameObject.active && _type == LevelPopupType.END_POPUP);
    }
    #endregion
    //////////////////////////////////////////
    #region BULB CONTROL

    public void StartBulbControl() {
        _hideBulbs = true;
        _bulbIndex = 0;
        _timer = 0.0f;
        HideBulb();
    }
    /// <summary>
    /// Makes the bulb at _bulbIndex visible and tints the off texts by the remaining fraction: with
    /// 5 bulbs, index 0 gives 1.0, index 2 gives 0.6 and index 4 gives 0.2, with alpha staying 1.
    /// Returns false once the index passes the last bulb, and at once for an empty list.
    /// </summary>
    public bool HideBulb() {
        if( _bulbIndex < _bulbs.Count ) {
            _bulbs[_bulbIndex].SetVisible(true);

            float _value = (float)(_bulbs.Count - _bulbIndex) / _bulbs.Count;
            _color.r = _value;
            _color.g = _value;
            _color.b = _value;
            for(int _i = 0; _i < _offTexts.Count; ++_i) {
                _offTexts[_i].SetColor(_color);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Lights the next bulb each time more than 0.092 s has built up; the timer restarts at 0 and
    /// drops the excess, so the last of 10 bulbs lights after nine steps, a little over 0.828 s. It
    /// clears its own flag when HideBulb returns false.
    /// </summary>
    public void Update() {
        if(_hideBulbs) {
            _timer += Time.deltaTime;
            if(_timer > _BULB_DELAY) {
                _timer = 0.0f;
                ++_bulbIndex;
                if(!HideBulb()) {
                    _hideBulbs = false;
                }
            }

        }
    }

    #endregion
    //////////////////////////////////////////
    #region HANDLE PAUSE
    public void SetPause(bool pause) {
        // Ignores a call that repeats the current state; otherwise sets every clip's playback
        // speed to 0 to pause or to 1 to resume.
        if (_paused == pause) {
            return;
        }
        _paused = pause;
        List<string> _animKeys = new List<string>(_animationObjects.Keys);
        float _speed = 1.0f;
        if (_paused) {
            _speed = 0.0f;
        }
        for (int _i = (_animKeys.Count - 1); _i >= 0; --_i) {
            _animationObjects[_animKeys[_i]].animation[_clipNames[_i]].speed = _speed;
        }
    }
    #endregion
    //////////////////////////////////////////

    public void Destroy() {
        // Clears the lists and destroys the root; a later SetType builds a new root, because a
        // destroyed object compares equal to null.
        if(_bulbs != null) {
            _bulbs.Clear();
        }
        _bulbs = null;
        _bulbParent = null;

        if(_animationObjects != null) {
            _animationObjects.Clear();
        }
        _animationObjects = null;

        UnityEngine.Object.Destroy(_gameObject);
    }
}
