/*
 * Side-quest record whose extra settings live in a string-to-string map, read through helpers that
 * return empty or zero defaults for absent keys.
 */
using UnityEngine;

public class SideQuestData
{
	public int 						_ID;
	public SideQuestType			_type;
	public int						_townId;
	public int						_levelIdx;
	public System.Collections.Generic.Dictionary<string, string>	_dataList;

	// constructor
	public SideQuestData()
	{
		_ID = 0;
		_type = SideQuestType.MOVING_TARGET;
		_townId = 1;
		_levelIdx = 0;
		_dataList = new System.Collections.Generic.Dictionary<string, string>();
	}

	public bool HasData(string data)
	{
		return _dataList.ContainsKey (data);
	}

	public string GetData( string data )
	{
		if (HasData (data)) {
			return _dataList[data];
		}
		return string.Empty;
	}

	/// <summary>
	/// An absent key gives 0, but a stored value that is not an integer, such as "abc", makes
	/// int.Parse throw.
	/// </summary>
	public int GetDataInt(string data)
	{
		if (HasData (data)) {
			return int.Parse( _dataList[data] );
		}
		return 0;
	}

	/// <summary>
	/// Overwrites the value of an existing key instead of throwing as Dictionary.Add would.
	/// </summary>
	public void AddData( string data, string dataValue )
	{
		if (HasData (data)) {
			_dataList[data] = dataValue;
		} else {
			_dataList.Add( data, dataValue );
		}
		return;
	}

	public void RemoveData( string data )
	{
		if (HasData (data)) {
			_dataList.Remove(data);
		}
	}
}
