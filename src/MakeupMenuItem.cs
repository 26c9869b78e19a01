/// <summary>
/// A selectable menu slot at a fixed position; Initialize finds its child sprite named "item", and
/// SetType shows that sprite using the type's face-item name plus "_tiny", for example
/// "item05_tiny" for EYE_PATCH.
/// </summary>
public class MakeupMenuItem : GMSpriteObject
{
	private const string MENU_SUFFIX = "_tiny";

	public MakeupMenuPos _position;
	public MakeupItemType _type;
	public GMSpriteObject _itemSprite;


	public void SetType(MakeupItemType type)
	{
		_type = type;
		_itemSprite.SetSpriteDetails(MakeupFaceItem.COLLECTION_NAME, MakeupFaceItem.GetMakeupSpriteName(_type) + MENU_SUFFIX);
		_itemSprite.gameObject.SetActive(true);
	}

	public void Initialize()
	{
		var sprites = gameObject.GetComponentsInChildren<GMSpriteObject>(true);
		foreach (var item in sprites)
		{
			if (item.name == "item")
			{
				_itemSprite = item;
				break;
			}
		}

		Assertion.AssertNotNull(_itemSprite, "_panelBG");
	}

}
