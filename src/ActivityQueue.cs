/// <summary>
/// Value struct pairing a station id with an activity type and an integer variable.
/// </summary>
public struct ActivityQueue {
	public int _stationId;
	public ActivityType _activityType;
	public int _activityVariable;
}
