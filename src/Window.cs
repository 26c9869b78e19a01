/*
 * Base for the UI windows. SetupWindow instantiates a prefab by name and indexes its buttons,
 * sprites and texts by GameObject name, then localizes the texts. Subclasses call it first in
 * their constructors and then read the dictionaries by key. Show and Hide use the prefab's GMTween
 * when there is one and otherwise toggle the GameObject, recording the result in _state. The
 * default mouse handlers forward input to every button.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Window : InputHandler
{
    public GameObject _gameObject;
    public Dictionary<string, GMSprite> _sprites;
    public Dictionary<string, GMText> _texts;
    public Dictionary<string, Button> _buttons;
    public iTweenEvent _tweenEvent;
    public UI_Type _uiType;
    /// <summary>
    /// Set here to ENTERING, NORMAL, LEAVING or HIDDEN; subclasses compare it, e.g. SetupAssistant
    /// skips while the collection window is entering or normal.
    /// </summary>
    public WindowState _state;
    /// <summary>
    /// Read by subclass Update methods to freeze their clocks and animations.
    /// </summary>
    public bool _pauseTime;
    /// <summary>
    /// Sprites carrying a GMSpriteObject are stored here instead of in _sprites, so GetSprite does
    /// not find them.
    /// </summary>
    public Dictionary<string, GMSpriteObject> _objects;
    /// <summary>
    /// Both flags choose how SetupLocalizedTexts writes text, with _useWrapText first; they must be
    /// set before SetupWindow, which runs localization.
    /// </summary>
    public bool _useScaledText;
    public bool _useWrapText;

    public abstract void AssignButtonFunctions();

    public abstract void Destroy();

    protected Window()
    {
    }

    //--------Setup Components------------

    public void SetupWindow(string prefabName)
    {
        // _pauseTime is reset on every setup.
        _pauseTime = false;
        // E.g. "UpgradeHud" loads "GMPrefabs/UI/UpgradeHud"; the instance is renamed to drop the
        // "(Clone)" suffix Unity adds.
        _gameObject = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/" + prefabName));
        _gameObject.name = prefabName;

        Button[] buttons = _gameObject.GetComponentsInChildren<Button>();
        GMSprite[] sprites = _gameObject.GetComponentsInChildren<GMSprite>();
        GMText[] texts = _gameObject.GetComponentsInChildren<GMText>();

        SetupButtons(buttons);
        SetupSprites(sprites);
        SetupText(texts);
    }

    public void SetupButtons(Button[] buttonList)
    {
        _buttons = new Dictionary<string, Button>();
        for (int i = 0; i < buttonList.Length; i++)
        {
            buttonList[i].InitializeFromPrefab();
            buttonList[i].SetToDefault();
            // Keys are GameObject names, so two buttons with the same name make Dictionary.Add
            // throw.
            _buttons.Add(buttonList[i].name, buttonList[i]);
        }
    }

    public void SetupSprites(GMSprite[] spriteList)
    {
        _sprites = new Dictionary<string, GMSprite>();
        _objects = new Dictionary<string, GMSpriteObject>();

        for (int i = 0; i < spriteList.Length; i++)
        {
            // Each sprite lands in exactly one of the two dictionaries, keyed by name, so
            // duplicate names throw here too.
            if (spriteList[i].GetComponent<GMSpriteObject>() != null)
            {
                _objects.Add(spriteList[i].name, spriteList[i].GetComponent<GMSpriteObject>());
            }
            else
            {
                _sprites.Add(spriteList[i].name, spriteList[i]);
            }

        }
    }

    public void SetupText(GMText[] textList)
    {
        _texts = new Dictionary<string, GMText>();
        for (int i = 0; i < textList.Length; i++)
        {
            _texts.Add(textList[i].name, textList[i]);
        }
        SetupLocalizedTexts();
    }

    public void SetupLocalizedTexts()
    {
        foreach (string key in _texts.Keys)
        {
            GMText t = _texts[key];
            // Names containing "value", such as "text_scorevalue", hold runtime numbers and are
            // skipped.
            if (t.name.Contains("value"))
            {
                continue;
            }

            // The prefab's text is the localization key; afterwards each text holds the translated
            // string instead of its key.
            string locSource = t.text;
            if (_useWrapText)
            {
                _texts[key].WrapTextFromBounds(Language.Get(locSource));
            }
            else if (_useScaledText)
            {
                _texts[key].SetTextScaled(Language.Get(locSource));
            }
            else
            {
                _texts[key].SetText(Language.Get(locSource));
            }

        }
    }
    public void SetupButtonsTextWrap(float width)
    {
        foreach (string key in _buttons.Keys)
        {
            Button b = _buttons[key];
            b.SetTextWrap(width);
        }
    }

    /// <summary>
    /// Either child is optional; each one found is pinned to its screen edge.
    /// </summary>
    public void SetupAdjustableItems()
    {
        Transform rightItems = _gameObject.transform.FindChild("rightitems");
        if (rightItems != null)
        {
            ScreenUtils.AdjustToRightEdge(rightItems.gameObject);
        }
        Transform leftItems = _gameObject.transform.FindChild("leftitems");
        if (leftItems != null)
        {
            ScreenUtils.AdjustToLeftEdge(leftItems.gameObject);
        }
    }

    //Tweened show and hide
    public virtual void Show()
    {
        // With a tween the window is left ENTERING; without one it is active and NORMAL at once.
        // "windowopen" plays on every call.
        GMTween tween = _gameObject.GetComponent<GMTween>();
        if (tween != null)
        {
            tween.Show();
            _state = WindowState.ENTERING;
        }
        else
        {
            _gameObject.SetActive(true);
            _state = WindowState.NORMAL;
        }

        AppManager.GetInstance().PlaySFX("windowopen", false);
    }

    public void Hide()
    {
        // Inactive windows are ignored; otherwise the state becomes LEAVING with a tween or HIDDEN
        // without one.
        if (_gameObject.active)
        {
            GMTween tween = _gameObject.GetComponent<GMTween>();
            if (tween != null)
            {
                tween.Hide();
                _state = WindowState.LEAVING;
            }
            else
            {
                _gameObject.SetActive(false);
                _state = WindowState.HIDDEN;
            }
        }
    }

    //------------Layering------------------

    public void SetLayer(float z)
    {
        Vector3 tempPos = _gameObject.transform.localPosition;
        // The argument is negated, e.g. SetLayer(5) sets z to -5.
        tempPos.z = -1.0f * z;
        _gameObject.transform.localPosition = tempPos;
    }

    //--------Input Functions------------

    public virtual bool MouseDown(float x, float y)
    {
        bool result = false;

        if (_buttons == null)
        {
            return false;
        }

        foreach (string key in _buttons.Keys)
        {
            // The short-circuit || stops calling later buttons once one reports a hit; Dictionary
            // enumeration order is not specified, so which button wins a tie is not fixed.
            result = result || _buttons[key].MouseDown(x, y);
        }

        return result;
    }

    public virtual void MouseMove(float x, float y)
    {
        if (_buttons == null)
        {
            return;
        }

        foreach (string key in _buttons.Keys)
        {
            // Every button sees every move, with no short-circuit.
            _buttons[key].MouseMove(x, y);
        }
    }

    public virtual bool MouseUp(float x, float y)
    {
        bool result = false;

        if (_buttons == null)
        {
            return false;
        }

        foreach (string key in _buttons.Keys)
        {
            result = result || _buttons[key].MouseUp(x, y);
        }

        return result;
    }

    public virtual bool ClickedButton(KeyCode keycode)
    {
        // By default no key is handled, so the caller may pass it on.
        return false;
    }

    public GMSprite GetSprite(string spriteName)
    {
        // Returns null for a missing name rather than throwing, unlike direct _sprites indexing.
        return _sprites.ContainsKey(spriteName) ? _sprites[spriteName] : null;
    }

    public void RefreshButtonHitboxes()
    {
        // No null check: SetupWindow must have run. Subclasses call this from Shown so hit boxes
        // match the window's final position.
        foreach (string key in _buttons.Keys)
        {
            _buttons[key].SetHitBox();
        }
    }
}
