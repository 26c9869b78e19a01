/*
 * Wraps a popup notification. Awake finds its optional background, icon and text children and then
 * hides it. A caller sets a clip name with SetAnimation before calling Show, because Show plays
 * the clip stored there. That clip's animation event calls EndNotification, which hides the popup
 * and passes the type given to SetType to _endNotification.
 */
using UnityEngine;


public class Notification : MonoBehaviour
{
    public delegate void EndNotificationEvent(NotificationType type);
    public EndNotificationEvent _endNotification;

    private GMSprite _sprite;
    private GMSprite _spriteIcon;
    private GMText _text;

    public string _animation = string.Empty;

    private NotificationType _type;

    // Use this for initialization
    private void Awake()
    {
        //This is the sprite
        Transform spriteTransform = gameObject.transform.FindChild("bg");

        // Without a "bg" child, the sprite on this GameObject itself is used.
        if (spriteTransform != null)
            _sprite = spriteTransform.gameObject.GetComponent<GMSprite>();
        else
            _sprite = gameObject.GetComponent<GMSprite>();

        Transform iconTransform = gameObject.transform.FindChild("icon");

        if (iconTransform != null)
            _spriteIcon = iconTransform.gameObject.GetComponent<GMSprite>();


        //This is the text
        Transform textTransform = gameObject.transform.FindChild("text");

        if (textTransform != null)
        {
            _text = textTransform.gameObject.GetComponent<GMText>();
            // The text is localized once, at wake-up.
            _text.LocalizeText();
        }

        Hide();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetAnimation(string animation)
    {
        _animation = animation;

        // The clip is loaded from "Animation/LevelPopups/" plus the name and registered under that
        // same name, which Show later plays.
        AnimationClip clip = (AnimationClip)Resources.Load("Animation/LevelPopups/" + animation, typeof(AnimationClip));

        gameObject.animation.AddClip(clip, animation);

        AnimationEventHandler aHandler = gameObject.GetComponent<AnimationEventHandler>();

        Assertion.AssertNotNull(aHandler, "Animation event handler for " + gameObject.name);

        // Plain assignment replaces any earlier handler, so only this notification's
        // EndNotification runs on the clip's event, and the shown callback is cleared.
        aHandler._animationEvent = new AnimationEventHandler.AnimationEventTrigger(EndNotification);
        aHandler._animationShownEvent = null;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        gameObject.animation.Play(_animation);
    }

    public void EndNotification()
    {
        Hide();

        if (_endNotification != null)
            _endNotification(_type);
    }

    public void SetText(string message)
    {
        if (_text != null)
        {
            _text.SetText(message);
        }
    }

    public void WrapText(string message, float width)
    {
        if (_text != null)
            _text.WrapText(message, width);
    }

    public void SetSprite(string spriteName)
    {
        if (_sprite != null)
        {
            int spriteID = _sprite.GetSpriteIdByName(spriteName);
            _sprite.SwitchCollectionAndSprite(_sprite.Collection, spriteID);
        }
    }

    public void SetIcon(string iconName)
    {
        // The icon child is optional, so this does nothing without one.
        if (_spriteIcon == null)
            return;

        int spriteID = _spriteIcon.GetSpriteIdByName(iconName);
        _spriteIcon.SwitchCollectionAndSprite(_spriteIcon.Collection, spriteID);
    }

    public void SetType(NotificationType type)
    {
        _type = type;
    }

    public void Destroy()
    {
        if (_sprite != null)
            _sprite.DestroySprite();
        _sprite = null;

        if (_spriteIcon != null)
            _spriteIcon.DestroySprite();
        _spriteIcon = null;

        if (_text != null)
        {
            // The text is removed by destroying its whole GameObject, while the sprites use their
            // own DestroySprite.
            GameObject.Destroy(_text.GetGameObject());
        }

        _text = null;
    }
}
