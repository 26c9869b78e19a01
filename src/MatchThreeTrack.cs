using UnityEngine;

/// <summary>
/// The chase's progress bar: a heroes' marker runs from _startX to _endX (local x) as the
/// vehicle covers the level's distance, and a maniac's marker trails behind it by the maniac's
/// distance, on the same scale.
/// </summary>
public class MatchThreeTrack : MonoBehaviour
{
	public GameObject _heroesMarker;
	public GameObject _maniacMarker;
	
	public float _startX;
	public float _endX;
	
	// The part of the bar this level covers, as fractions of the whole bar.
	private float _levelStart;
	private float _levelEnd;
	// Maniac distance at a ratio of 1, as a fraction of the whole bar.
	private float _maniacScale;
	
	/// <summary>
	/// A FULL level runs the whole bar; END_HALFWAY stops at its middle and START_HALFWAY starts
	/// there.
	/// </summary>
	public void Initialize(MatchThreeData data)
	{
		switch (data.distanceType)
		{
			case MatchThreeDistanceType.END_HALFWAY:
				_levelStart = 0f;
				_levelEnd = 0.5f;
				break;
			case MatchThreeDistanceType.START_HALFWAY:
				_levelStart = 0.5f;
				_levelEnd = 1f;
				break;
			default:
				_levelStart = 0f;
				_levelEnd = 1f;
				break;
		}
		
		// Both distances are in the same units, so e.g. a max gap of 50 on a 200 long level spans
		// a quarter of the level's part of the bar.
		_maniacScale = (_levelEnd - _levelStart) * data.maniacMaxDistance / data.distance;
	}
	
	/// <summary>
	/// trackRatio is the heroes' share of the level's distance (past 1 when a kill level runs on),
	/// maniacRatio the maniac's distance over its maximum.
	/// </summary>
	public void UpdateTrackPosition(float trackRatio, float maniacRatio)
	{
		float heroes = _levelStart + (_levelEnd - _levelStart) * Mathf.Clamp(trackRatio, 0f, 1f);
		float maniac = Mathf.Clamp(heroes - _maniacScale * maniacRatio, 0f, 1f);
		
		SetMarker(_heroesMarker, heroes);
		SetMarker(_maniacMarker, maniac);
	}
	
	private void SetMarker(GameObject marker, float ratio)
	{
		Vector3 position = marker.transform.localPosition;
		position.x = Mathf.Lerp(_startX, _endX, ratio);
		marker.transform.localPosition = position;
	}
}
