/// <summary>
/// Bullet lifecycle phases: hidden, thrown, exploding, numbered 0 to 2.
/// </summary>
public enum BulletState
{
	HIDDEN,
	THROWN,
	EXPLODING
}
