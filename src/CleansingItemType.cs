/// <summary>
/// Cleansing item kinds; NONE equals 0 and the eight items are 1 to 8.
/// </summary>
public enum CleansingItemType
{
	NONE,
	BUG,
	RAZOR,
	COBWEB,
	NEEDLE,
	SCREW,
	SHARDS,
	BLOOD,
	GOO,
}
