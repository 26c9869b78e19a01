/*
 * UpgradeData for a station, with one on/off effect slot per StationUpgradeEffect value below
 * SUE_MAX, all starting at 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class StationUpgradeData : UpgradeData
{
	public int _stationID;
	public System.Collections.Generic.List<int>		_upgradeEffects;

	// Constructor
	public StationUpgradeData()
	{
		_upgradeEffects = new System.Collections.Generic.List<int> ();
		for (int i = 0; i < (int)StationUpgradeEffect.SUE_MAX; ++i) {
			_upgradeEffects.Add (0);
		}
		_stationID = 1;
		_upgradeLevel = 1;
		_townID = 1;
		_levelIndex = 0;
		_cost = 500;
	}

	/// <summary>
	/// True only when the slot holds exactly 1.
	/// </summary>
	public bool HasEffect( StationUpgradeEffect effect )
	{
		return ( _upgradeEffects [(int)effect] == 1 );
	}
}
