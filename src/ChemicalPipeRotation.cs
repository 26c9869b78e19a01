/// <summary>
/// Four pipe rotations in 90-degree steps; ROT_0 is 0 and ROT_270 is 3.
/// </summary>
public enum ChemicalPipeRotation
{
	ROT_0,
	ROT_90,
	ROT_180,
	ROT_270
}
