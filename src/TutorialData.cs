/*
 * Tutorial record with integer fields, plus helpers that classify it by trigger or ID and step
 * between fixed ID ranges.
 */
using UnityEngine;

public class TutorialData
{
	public int _ID;
	public int _nodeCount;
	public int _tutorialcontrol;
	public int _tutorialtrigger;
	public int _zombieIdx;
	public int _townID;
	public int _levelIndex;
	public int _x;
	public int _y;
	public int _stationID;
	public int _completed;

	// Constructor
	public TutorialData()
	{
		_ID = 1;
		_nodeCount = 1;
		_tutorialcontrol = (int)TutorialControl.TC_NONE;
		_tutorialtrigger = (int)TutorialTrigger.TT_NONE;
		_zombieIdx = 0;
		_townID = 1;
		_levelIndex = 0;
		_stationID = 0;
		_completed = 0;
	}

	public bool IsMapTutorial()
	{
		return ( _tutorialtrigger == (int)TutorialTrigger.TT_LOCATIONS_MAP
		        || _tutorialtrigger == (int)TutorialTrigger.TT_CEMETARY
		        || _tutorialtrigger == (int)TutorialTrigger.TT_MILITARY	);
	}

	public bool IsGraveyardTutorial()
	{
		return ( _ID == 14	// plot 1
		        || _ID == 15	// plot 2
		        || _ID == 16	// plot 3
		        || _ID == 35	// plot 4
		        || _ID == 36	// plot 5
		        || _ID == 37	// plot 6
		        || _ID == 22	// skeleton attacks
		        );
	}

	/// <summary>
	/// Same ID list as IsGraveyardTutorial except 22, and the step helpers below key off this one.
	/// </summary>
	public bool IsGraveyardTutorialDebug()
	{
		return ( _ID == 14	// plot 1
		        || _ID == 15	// plot 2
		        || _ID == 16	// plot 3
		        || _ID == 35	// plot 4
		        || _ID == 36	// plot 5
		        || _ID == 37	// plot 6
		        );
	}

	/// <summary>
	/// Plot IDs 14 to 16 step to 17 and 35 to 37 step to 38; any other ID is returned unchanged.
	/// </summary>
	public int GetNextInteriorTutorialID()
	{
		if (IsGraveyardTutorialDebug ()) {
			if( _ID < 17 )
			{
				return 17;
			}
			return 38;
		}
		return _ID;
	}

	/// <summary>
	/// Plot IDs 14 to 16 step back to 13 and 35 to 37 step back to 34.
	/// </summary>
	public int GetPreviousInteriorTutorialID()
	{
		if (IsGraveyardTutorialDebug ()) {
			if( _ID < 17 )
			{
				return 13;
			}
			return 34;
		}
		return _ID;
	}

	public int GetNextGraveTutorialID()
	{
		if (IsGraveyardTutorialDebug ()) {return _ID;};


		if( _ID < 14 )
		{
			return 14;
		}
		return 35;
	}

	/// <summary>
	/// For a non-plot ID, below 14 gives 14, 14 to 34 gives 16, and 35 or more gives 37; e.g. 20
	/// gives 16.
	/// </summary>
	public int GetPreviousGraveTutorialID()
	{
		if (IsGraveyardTutorialDebug ()) {return _ID;};

		if( _ID < 14 )
		{
			return 14;
		}
		if( _ID < 35 )
		{
			return 16;
		}
		return 37;
	}

}
