/*
 * Plain station record holding an ID, name ID, time and sound effect name, with defaults.
 */
using UnityEngine;

public class StationData
{
	public int _ID;
	public string _nameID;
	public int _time;
	public string _sfx;

	// Constructor
	public StationData()
	{
		_ID = 0;
		_nameID = "STATION1";
		_time = 3;
		_sfx = "process_default";
	}
}
