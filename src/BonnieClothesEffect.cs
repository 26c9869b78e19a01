/// <summary>
/// Three clothing effects numbered 0 to 2; BCE_MAX equals 3, their total.
/// </summary>
public enum BonnieClothesEffect{
	SPEED_INCREASED,
	ADD_RESISTANCE,
	ATTACK_INCREASED,
	BCE_MAX
}
