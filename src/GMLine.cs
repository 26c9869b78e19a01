/*
 * Wraps the LineRenderer of an instantiated line prefab as a two-point segment whose ends are
 * given in screen coordinates and converted to world space through ScreenUtils. Each endpoint is
 * cached in a Vector3, so a change to x and y, or to z alone, can push the whole point to the
 * renderer again. Two integer IDs tag the segment with the pair of points it joins, and the ID
 * queries treat that pair as unordered.
 */
using UnityEngine;

public class GMLine{
	public GameObject _gameObject;
	public LineRenderer _line;
	public Vector3 _startPosition;
	public Vector3 _endPosition;
	public int wpid1;
	public int wpid2;
	
	public GMLine(float startX, float startY, float endX, float endY, GameObject parent = null)
	{
		_gameObject = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMLineMesh"));
		_gameObject.name = "line";
		
		if(parent != null) 
		{
			_gameObject.transform.parent = parent.transform;
		}
		
		_line = _gameObject.GetComponent<LineRenderer>();
		// Depth is set before SetPosition so the first push to the renderer already carries the UI
		// plane z; SetStartPosition and SetEndPosition change only x and y.
		_startPosition.z = (-1) * GlobalVariables.UI_LAYER;
		_endPosition.z = (-1) * GlobalVariables.UI_LAYER;
		SetPosition(startX, startY, endX, endY);
		wpid1 = -1;
		wpid2 = -1;
		
	}
	
	public void SetIDs(int wp1, int wp2)
	{
		wpid1 = wp1;
		wpid2 = wp2;
	}
	
	
	public void SetPosition(float startX, float startY, float endX, float endY)
	{
		SetStartPosition(startX, startY);
		SetEndPosition(endX, endY);
	}
	
	public void SetStartPosition(Vector2 screenPos)
	{
		SetStartPosition(screenPos.x, screenPos.y);
	}
	
	public void SetStartPosition(float screenX, float screenY)
	{
		_startPosition.x = ScreenUtils.ScreenToWorldX(screenX);
		_startPosition.y = ScreenUtils.ScreenToWorldY(screenY);
		if(_line != null) _line.SetPosition(0, _startPosition);
		
	}
	
	
	public void SetEndPosition(Vector2 screenPos)
	{
		SetEndPosition(screenPos.x, screenPos.y);
	}
	
	public void SetEndPosition(float screenX, float screenY)
	{
		_endPosition.x = ScreenUtils.ScreenToWorldX(screenX);
		_endPosition.y = ScreenUtils.ScreenToWorldY(screenY);
		if(_line != null) _line.SetPosition(1, _endPosition);
	}
	
	/// <summary>
	/// Unlike the constructor, this uses z as given and does not negate it.
	/// </summary>
	public void SetZPosition(float z)
	{
		_startPosition.z = z;
		_endPosition.z = z;
		if(_line != null) _line.SetPosition(0, _startPosition);
		if(_line != null) _line.SetPosition(1, _endPosition);
	}
	
	
	public void SetVisible(bool visibility)
	{
		if(_gameObject != null)
		{
			_gameObject.active = visibility;
			_gameObject.SetActive(visibility);
		}
	}
	
	public void SetColor(Color colorvalue)
	{
		_line.SetColors(colorvalue, colorvalue);
	}
	
	/// <summary>
	/// A line tagged (3, 7) matches both (3, 7) and (7, 3).
	/// </summary>
	public bool ContainsIDs(int wp1, int wp2)
	{
		if(wpid1 == wp1 && wpid2 == wp2) return true;
		if(wpid2 == wp1 && wpid1 == wp2) return true;
		return false;
	}
	
	public bool HasID(int id)
	{
		return (wpid1 == id || wpid2 == id);
	}
	
	/// <summary>
	/// For a line tagged (3, 7), GetOtherID(3) gives 7 and GetOtherID(5) gives -1.
	/// </summary>
	public int GetOtherID(int id)
	{
		if(HasID(id) == false) return -1;
		if(wpid1 == id) return wpid2; 
		else return wpid1;
	}
	
}
