/*
 * A town's name, ID, level count and array of level IDs; the array is null by default.
 */
using UnityEngine;

public struct TownData
{
	public string _name;
	public int _ID;
	public int _levelcount;
	public int[] _levelList;
}
