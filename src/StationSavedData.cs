/*
 * Plain record pairing a data ID and station number with an upgrade level.
 */
using UnityEngine;

public class StationSavedData
{
	public int _dataID;
	public int _stationNumber;
	public int _upgradeLevel;
	
	// Constructor
	public StationSavedData()
	{
		_dataID = 1;
		_stationNumber = 1;
		_upgradeLevel = 1;
	}
}
