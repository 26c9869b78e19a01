/*
 * Base upgrade record with town, level index and cost gates.
 */
using UnityEngine;

public class UpgradeData
{
	public int _upgradeLevel;
	public int _townID;
	public int _stationNumber;
	public int _levelIndex;
	public int _cost;
	public string _description;
	public int _toolIndex;

	// Constructor
	public UpgradeData()
	{
		_stationNumber = 0;
		_upgradeLevel = 1;
		_townID = 1;
		_levelIndex = 0;
		_cost = 500;
		_description = "upgrade data";
	}

	/// <summary>
	/// Both gates must pass: with _townID 2 and _levelIndex 1, AllowUpgrade(2, 0) is false and
	/// AllowUpgrade(3, 1) is true.
	/// </summary>
	public virtual bool AllowUpgrade( int townID, int levelIdx = 0 )
	{
		if (townID < _townID) {
			return false;
		}
		if (levelIdx < _levelIndex) {
			return false;
		}
		return true;
	}

	public virtual bool AffordUpgrade()
	{
		// A cost equal to the profile's money counts as affordable.
		return _cost <= PlayerDataManager.GetInstance ().GetActiveProfile ()._money;
	}
}
