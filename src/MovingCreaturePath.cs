/*
 * Stores the world positions of two transforms as a path, and marks it usable only when
 * StationManager reports a station on both points.
 */
using UnityEngine;

public class MovingCreaturePath
{
	public Vector3 _point1;
	public Vector3 _point2;
	public bool _useable = true;
	public int _ID = 1;

	public MovingCreaturePath(int id, Transform p1, Transform p2)
	{
		_point1 = p1.position;
		_point2 = p2.position;
		_ID = id;
		bool found1 = StationManager.GetInstance().HasStationOnPoint(_point1);
		bool found2 = StationManager.GetInstance().HasStationOnPoint(_point2);
		_useable = (found1 == true && found2 == true);
	}
}
