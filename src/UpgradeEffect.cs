/// <summary>
/// Indexes into StationUpgradeData._upgradeEffects.
/// </summary>
public static class UpgradeEffect
{
	/// <summary>
	/// Each index equals its StationUpgradeEffect member's value, so renumbering that enum moves
	/// these indexes too.
	/// </summary>
	public const int PATIENCE_RATE = (int)StationUpgradeEffect.SLOW_PATIENCE;
	public const int ADD_PATIENCE = (int)StationUpgradeEffect.PLUS_PATIENCE;
	public const int TASK_RATE = (int)StationUpgradeEffect.SPEED_UP;
}
