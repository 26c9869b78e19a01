/// <summary>
/// Shows one makeup item on the face, choosing its sprite by type plus a state suffix: OUTLINE
/// appends "_outline" and SHOWN adds nothing, so a CAT_MASK outline uses "item02_outline". Types
/// with no case fall back to "item06". COLLECTION_NAME is static and is also read by menu items, so
/// a change to it affects both.
/// </summary>
public class MakeupFaceItem : GMSpriteObject
{
	private const string DEFAULT_SUFFIX = "";
	private const string OUTLINE_SUFFIX = "_outline";

	public static string COLLECTION_NAME = "SpriteCollections/microgames/makeup";

	public enum e
	{
		SHOWN,
		OUTLINE
	}

	public MakeupItemType _type;

	private e _currentState;

	
public void SetState(e newState)
	{
		_currentState = newState;
		string suffix = string.Empty;

		switch (_currentState)
		{
			case e.SHOWN:
				suffix = DEFAULT_SUFFIX;
				break;

			case e.OUTLINE:
				suffix = OUTLINE_SUFFIX;
				break;

			default:
				break;
		}

		SetSpriteDetails(COLLECTION_NAME, GetMakeupSpriteName(_type) + suffix);
	}
	
	public static string GetMakeupSpriteName(MakeupItemType type)
	{
		switch (type)
		{
			case MakeupItemType.GAS_MASK: return "item01";
			case MakeupItemType.CAT_MASK: return "item02";
			case MakeupItemType.OPERA_MASK: return "item03";
			case MakeupItemType.EYE_BANDAGE: return "item04";
			case MakeupItemType.EYE_PATCH: return "item05";
			case MakeupItemType.SHADES: return "item06";		
			case MakeupItemType.MOUTH_COVER: return "item07";
			case MakeupItemType.FAKE_LIPS: return "item08";
			case MakeupItemType.PACIFIER: return "item09";
			default: return "item06";
		}
	}
	
}
