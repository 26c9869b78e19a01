/*
 * A waypoint file ID with its description text; the description is null by default.
 */
using UnityEngine;

public struct WaypointFile
{
	public int _ID;
	public string _description;
}
