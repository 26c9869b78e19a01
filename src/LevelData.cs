/*
 * Per-level record of ints and one bool: IDs, a time limit, three score thresholds and station
 * settings.
 */
using UnityEngine;

public struct LevelData
{
	public int _ID;
	public int _queueDataID;
	public int _townID;
	public int _waypointID;
	public int _levelTime;
	public int _goalScore;
	public int _expertScore;
	public int _perfectScore;
	public bool _interior;
	public int _graveyardType;
	public int _recoStationID;
	public int _recoStationLevel;
	public int _whack2ZombieCount;
}
