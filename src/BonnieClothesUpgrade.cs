/*
 * UpgradeData holding one integer flag per BonnieClothesEffect value below BCE_MAX, each
 * initialised to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonnieClothesUpgrade : UpgradeData
{
	public System.Collections.Generic.List<int>		_upgradeEffects;

	// Constructor
	public BonnieClothesUpgrade()
	{
		_upgradeEffects = new System.Collections.Generic.List<int> ();
		for (int i = 0; i < (int)BonnieClothesEffect.BCE_MAX; ++i) {
			_upgradeEffects.Add (0);
		}
		_upgradeLevel = 1;
		_townID = 1;
		_levelIndex = 0;
		_cost = 500;
	}
	
	/// <summary>
	/// True only for a stored value of exactly 1, so a value of 2 counts as absent.
	/// </summary>
	public bool HasEffect( BonnieClothesEffect effect )
	{
		return ( _upgradeEffects [(int)effect] == 1 );
	}
}
