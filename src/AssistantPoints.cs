using UnityEngine;

/// <summary>
/// Homeland assistant points on where to put assistant in horizontal walking.
/// </summary>
public class AssistantPoints {
	public Vector2 _position;
	public bool _occupied;
	public int _asstID;

	/// <summary>
	/// Initializes a new instance of the <see cref="AssistantPoints"/> class.
	/// </summary>
	public AssistantPoints(){
		_position = new Vector2 (512, 700);
		_occupied = false;
	}

	/// <summary>
	/// Sets the assistant on this point
	/// </summary>
	/// <returns><c>true</c>, if assistant was set, or <c>false</c>, if something is already there.</returns>
	/// <param name="asst">Asst.</param>
	public bool SetAssistant(Assistant asst){
		// A point holds one assistant at a time; a second call leaves the first in place and
		// returns false.
		if (_occupied) {
			return false;
		} else {
			asst._moveEntity.SetPosition (_position.x, _position.y);
			asst._moveEntity.SetZLayer (-10f);
			asst.UpdateHitbox ();
			// Station 0 marks the home lands, and the assignment is saved right away so it
			// persists.
			asst._stationID = 0; //Home lands
			_asstID = asst._data._ID;
			_occupied = true;
			PlayerDataManager.GetInstance().GetActiveProfile().SaveAssistantAssignment(asst._data._ID, asst._stationID);
		}
		return true;
	}

	/// <summary>
	/// Removes the assistant from point and this point is free to be put to another assistant.
	/// </summary>
	/// <param name="asst">Asst.</param>
	public void RemoveAssistant(Assistant asst){
		// Only the assistant that holds the point can free it; any other assistant leaves it
		// occupied.
		if (_asstID == asst._data._ID) {
			_asstID = 0;
			_occupied = false;
		}
	}
}
