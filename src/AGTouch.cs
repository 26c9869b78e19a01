using UnityEngine;

/// <summary>
/// One touch as an AGTouchProducer reports it.
/// </summary>
public class AGTouch
{
	public int _fingerId;
	public Vector2 _position;
}
