/*
 * UpgradeData adding station and record IDs, both defaulting to 1, costing 500.
 */
using UnityEngine;

public class AssistantUpgradeData  : UpgradeData
{
	public int _stationID;
	public int _ID;
		
	// Constructor
	public AssistantUpgradeData()
	{
		_ID = 1;
		_stationID = 1;
		_upgradeLevel = 1;
		_townID = 1;
		_levelIndex = 0;
		_cost = 500;
	}
}
