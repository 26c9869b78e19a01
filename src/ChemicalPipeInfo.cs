/// <summary>
/// Value struct that pairs a pipe type with its rotation.
/// </summary>
public struct ChemicalPipeInfo
{
	public ChemicalPipeType pipeType;
	public ChemicalPipeRotation pipeRotation;
}
