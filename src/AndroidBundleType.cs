/// <summary>
/// Build targets: EDITOR, then full and free variants for three stores.
/// </summary>
public enum AndroidBundleType
{
	EDITOR,
	GOOGLE_FULL,
	GOOGLE_FREE,
	AMAZON_FULL,
	AMAZON_FREE,
	NOOK_FULL,
	NOOK_FREE
}
