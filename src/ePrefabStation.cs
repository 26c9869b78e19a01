/// <summary>
/// Station ids (StationType values) the first tutorials point at, in the order the first level
/// uses them: the chemical station, then the bone station, then the casket.
/// </summary>
public enum ePrefabStation
{
	NORMAL_CLEANING = StationType.CHEMICALZ,
	CHEM_CLEANING = StationType.BONEFIX,
	CASKET = StationType.CASKET,
	CASKET_CLEANING = StationType.CASKET,
	FREEZER = StationType.FREEZER
}
