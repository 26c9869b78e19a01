/*
 * Contract for a source that reports its current touches, both as an AGTouch array and as a count.
 */
using UnityEngine;

public interface AGTouchProducer {
	AGTouch[] GetTouches();
	int GetTouchCount();
}
