/*
 * Wraps an instantiated upgrade indicator prefab, finding its text and banner children by name. It
 * switches the indicator between showing a price and showing a recommended tag.
 */
using UnityEngine;

public class UpgradeIndicator
{
    public GameObject _gameObject;

    private GMText _text;
    private GMSprite _banner;

    public int _stationIndex = -1;
    public Blinker _blinker;

    public UpgradeIndicator (bool tall = false)
    {
        #region Load Upgrade Indicator GMPrefab.
        string path = "GMPrefabs/GameElements/upgrade_indicator";
        GameObject prefab = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(path));
        
        prefab.name = "UpgradeIndicator";
        _gameObject = prefab;
        #endregion

        #region Get components.
        Transform t = _gameObject.transform.FindChild("text");
        // A missing child leaves its field null, and the text updates below check for that.
        if (t != null) _text = t.gameObject.GetComponent<GMText>();

        t = _gameObject.transform.FindChild("sprite_banner");
        if (t != null) _banner = t.gameObject.GetComponent<GMSprite>();

        #endregion
    }

    public void SetForNew(int price)
    {
        // The format adds a dollar sign and thousands grouping, so 12500 shows as $12,500 under a
        // culture that uses comma separators.
        if (_text != null) _text.SetText (price.ToString("$#,0"));
    }

    public void SetForRecommended()
    {
        // The text is cleared so only the recommended banner sprite shows.
        if (_text != null) _text.SetText(string.Empty);

        int id = _banner.GetSpriteIdByName("tag_recommended");
        _banner.SwitchCollectionAndSprite(_banner.Collection, id);
    }

    public void SetVisible (bool val)
    {
        _gameObject.SetActive(val);
    }
	
}
