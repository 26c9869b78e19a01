/*
 * A HUD element for the slingshot that shows the remaining shots as "x" plus the count, and an
 * icon picked from the hud sprite collection by bullet type. It has no buttons and slides in from
 * above with a tween time of 0.3.
 */
using UnityEngine;

public class SlingShotUI : Window
{
    const string SPRITE_COLLECTIONPATH = "SpriteCollections/UI/hud";

    public SlingShotUI()
    {
        SetupWindow("SlingShotUI");

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(0.3f);
        tween._time = 0.3f;

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.SLINGSHOT;

        AssignButtonFunctions();
        _gameObject.SetActive(false);
    }

    public override void AssignButtonFunctions()
    {

    }

    public void UpdateShots(int shots)
    {
        // For example, 5 shots displays "x5".
        _texts["text_shots"].SetText("x" + shots.ToString());
    }

    public void UpdateUIAsset(PowerBulletType type)
    {
        // Types other than DUAL, TRIPLE and SCATTER leave the current icon unchanged.
        switch (type)
        {
            case PowerBulletType.DUAL:
                _sprites["slingshot"].SetSpriteDetails(SPRITE_COLLECTIONPATH, "dual");
                break;
            case PowerBulletType.TRIPLE:
                _sprites["slingshot"].SetSpriteDetails(SPRITE_COLLECTIONPATH, "triple");
                break;
            case PowerBulletType.SCATTER:
                _sprites["slingshot"].SetSpriteDetails(SPRITE_COLLECTIONPATH, "scatter");
                break;
        }
    }

    public override void Destroy()
    {
        GameObject.Destroy(_gameObject);
    }
}
