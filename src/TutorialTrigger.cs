/// <summary>
/// The map's tutorial triggers, in the values of TutorialTriggerDisplay that the tutorial data
/// stores: the world map, compass and achievements tutorials. TT_NONE matches no trigger.
/// </summary>
public enum TutorialTrigger
{
	TT_NONE = -1,
	TT_LOCATIONS_MAP = TutorialTriggerDisplay.WORLD_MAP,
	TT_CEMETARY = TutorialTriggerDisplay.COMPASS,
	TT_MILITARY = TutorialTriggerDisplay.ACHIEVEMENTS
}
