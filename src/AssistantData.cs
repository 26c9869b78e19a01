using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Assistant data. Contains assistant object parts and what level/town they should spawn in.
/// </summary>
public class AssistantData {
	public int _ID;
	public int _enterTownID;
	public int _enterLevelIndex;
	public int _walkSpeed;
	public int _walkTime;
	public List<int> _townIdList = new List<int>();
	public List<int> _levelIdxList = new List<int>();

	/// <summary>
	/// Initializes a new instance of the <see cref="AssistantData"/> class.
	/// The default assitant data
	/// </summary>
	public AssistantData(){
		_ID = 1;
		_enterTownID = 2;
		_enterLevelIndex = 0;
		_walkSpeed = 100;
		_walkTime = 40;
		_townIdList.Clear();
		_levelIdxList.Clear();
		//Set default town and level for each body part
		for (int i = 0; i < 5; i++) {
			_townIdList.Add(i+1);
			_levelIdxList.Add(i+1);
		}
	}

	/// <summary>
	/// Sets the town pertaining to the specified part.
	/// </summary>
	/// <param name="townId">Town identifier.</param>
	/// <param name="part">Part.</param>
	public void SetTownPart(int townId, AssistantPart part){
		// Parts index the lists by their enum value, so a part whose value is past the list length
		// is only logged and nothing changes.
		if (_townIdList.Count > (int)part) {
			_townIdList [(int)part] = townId;
		} else {
			Debug.Log ("Cannot set town of part " + part.ToString ());
		}
	}

	/// <summary>
	/// Sets the level index pertaining to the specified part.
	/// </summary>
	/// <param name="levelIdx">Level index.</param>
	/// <param name="part">Part.</param>
	public void SetLevelIndexPart(int levelIdx, AssistantPart part){
		if (_levelIdxList.Count > (int)part) {
			_levelIdxList [(int)part] = levelIdx;
		} else {
			Debug.Log ("Cannot set level index of part " + part.ToString ());
		}
	}

	/// <summary>
	/// Gets the town of the specified part.
	/// </summary>
	/// <returns>Town ID, 0 if not here.</returns>
	/// <param name="part">Part.</param>
	public int GetTownOfPart(AssistantPart part){
		if (_townIdList.Count > (int)part) {
			return _townIdList [(int)part];
		}
		// Zero is returned for an out-of-range part, so callers cannot tell it from a stored town
		// ID of 0.
		return 0;
	}

	/// <summary>
	/// Gets the level index of the specified part.
	/// </summary>
	/// <returns>Level index, 0 if not here.</returns>
	/// <param name="part">Part.</param>
	public int GetLevelIdxOfPart(AssistantPart part){
		if (_levelIdxList.Count > (int)part) {
			return _levelIdxList [(int)part];
		}
		return 0;
	}

	/// <summary>
	/// Gets the town string.
	/// </summary>
	/// <returns>The town string.</returns>
	public string GetTownString(){
		// Entries are joined with '|' and no trailing separator, e.g. the default list gives
		// "1|2|3|4|5"; SetTownList reads this back.
		string townIDList = string.Empty;
		for (int i = 0; i < _townIdList.Count; i++) {
			if(i > 0){
				townIDList += "|";
			}
			townIDList += (_townIdList[i].ToString()); 
		}
		return townIDList;
	}

	/// <summary>
	/// Gets the level string.
	/// </summary>
	/// <returns>The level string.</returns>
	public string GetLevelString(){
		string levelIDList = string.Empty;
		for (int i = 0; i < _levelIdxList.Count; i++) {
			if (i > 0) {
				levelIDList += "|";
			}
			levelIDList += (_levelIdxList [i].ToString ());
		}
		return levelIDList;
	}

	/// <summary>
	/// Sets the town list from loaded town string.
	/// </summary>
	/// <param name="loadedTowns">Loaded towns.</param>
	public void SetTownList(string loadedTowns){
		// Values beyond the current list length are dropped, and missing values leave the old
		// entries as they are, so the list never changes size. A non-numeric entry makes int.Parse
		// throw partway, leaving earlier entries already overwritten.
		string[] splitString = loadedTowns.Split ('|');
		for (int i = 0; i < splitString.Length; i++) {
			if (i < _townIdList.Count) {
				_townIdList [i] = int.Parse (splitString [i]);
			}
		}
	}

	/// <summary>
	/// Sets the level index list from loaded level string
	/// </summary>
	/// <param name="loadedLevels">Loaded levels.</param>
	public void SetLevelIdxList(string loadedLevels){
		string[] splitString = loadedLevels.Split ('|');
		for (int i = 0; i < splitString.Length; i++) {
			if (i < _levelIdxList.Count) {
				_levelIdxList [i] = int.Parse (splitString [i]);
			}
		}
	}

	/// <summary>
	/// Determines if this instance has parts in town the specified townId and levelIndex.
	/// </summary>
	/// <returns><c>true</c> if this instance has parts in town the specified townId levelIndex; otherwise, <c>false</c>.</returns>
	/// <param name="townId">Town identifier.</param>
	/// <param name="levelIndex">Level index.</param>
	public bool HasPartsInTown(int townId, int levelIndex){
		for (int i = 0; i < _townIdList.Count; i++) {
			// A part counts only when both its town and its level match; the length check guards a
			// level list shorter than the town list.
			if(_townIdList[i] == townId && i < _levelIdxList.Count && _levelIdxList[i] == levelIndex)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Gets the part in town.
	/// </summary>
	/// <returns>The part in town, -1 if not here.</returns>
	/// <param name="townId">Town identifier.</param>
	/// <param name="levelIndex">Level index.</param>
	public int GetPartInTown(int townId, int levelIndex){
		// The first matching part wins, so if two parts share a town and level only the lower
		// index is returned.
		for (int i = 0; i < _townIdList.Count; i++) {
			// Unlike HasPartsInTown, this indexes the level list without a length check, so both
			// lists must stay the same length.
			if(_townIdList[i] == townId && _levelIdxList[i] == levelIndex)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Gets the name of the button.
	/// </summary>
	/// <returns>The button name, head button if none found.</returns>
	/// <param name="bodyPart">Body part.</param>
	public string GetButtonName(AssistantPart bodyPart){
		string buttonName = string.Empty;
		switch (bodyPart) {
		case AssistantPart.HEAD:
			buttonName = "ASSISTANT_HEAD";
			break;
		case AssistantPart.TORSO:
			buttonName = "ASSISTANT_TORSO";
			break;
		case AssistantPart.HAND1:
			buttonName = "ASSISTANT_HAND";
			break;
		case AssistantPart.HAND2:
			buttonName = "ASSISTANT_HAND2";
			break;
		case AssistantPart.LEG1:
			buttonName = "ASSISTANT_LEG";
			break;
		default:
			buttonName = "ASSISTANT_HEAD";
			break;
		}
		return buttonName;
	}

	/// <summary>
	/// Gets the name of the U.I. button.
	/// </summary>
	/// <returns>The UI button name, head button if none found.</returns>
	/// <param name="bodyPart">Body part.</param>
	public string GetUIButtonName(AssistantPart bodyPart){
		string buttonName = string.Empty;
		switch (bodyPart) {
		case AssistantPart.HEAD:
			buttonName = "ASSTUI_HEAD";
			break;
		case AssistantPart.TORSO:
			buttonName = "ASSTUI_TORSO";
			break;
		case AssistantPart.HAND1:
			buttonName = "ASSTUI_HAND";
			break;
		case AssistantPart.HAND2:
			// Both hands share one UI button name here, while GetButtonName keeps them apart.
			buttonName = "ASSTUI_HAND";
			break;
		case AssistantPart.LEG1:
			buttonName = "ASSTUI_LEG";
			break;
		default:
			buttonName = "ASSTUI_HEAD";
			break;
		}
		return buttonName;
	}

	/// <summary>
	/// Gets the name of the  new part button.
	/// </summary>
	/// <returns>The new part name button, leg button if none found.</returns>
	/// <param name="bodyPart">Body part.</param>
	public string GetNewPartButtonName(AssistantPart bodyPart){
		string buttonName = string.Empty;
		// The names here mix three prefixes, so each part's button must exist under exactly the
		// name returned.
		switch (bodyPart) {
		case AssistantPart.HEAD:
			buttonName = "NEWBUTLER_HEAD";
			break;
		case AssistantPart.TORSO:
			buttonName = "ASSTUI_TORSO";
			break;
		case AssistantPart.HAND1:
		case AssistantPart.HAND2:
			buttonName = "ASSTUI_HAND";
			break;
		case AssistantPart.LEG1:
			buttonName = "ASSISTANT_LEG";
			break;
		default:
			buttonName = "ASSISTANT_LEG";
			break;
		}
		return buttonName;
	}

	/// <summary>
	/// Gets the name of the ingame image.
	/// </summary>
	/// <returns>The ingame image name, head if none found.</returns>
	/// <param name="bodyPart">Body part.</param>
	public string GetIngameImageName(AssistantPart bodyPart){
		string buttonName = string.Empty;
		switch (bodyPart) {
		case AssistantPart.HEAD:
			buttonName = "ingame_butler_head";
			break;
		case AssistantPart.TORSO:
			buttonName = "ingame_butler_torso";
			break;
		case AssistantPart.HAND1:
			buttonName = "ingame_butler_arm";
			break;
		case AssistantPart.HAND2:
			buttonName = "ingame_butler_arm2";
			break;
		case AssistantPart.LEG1:
			buttonName = "ingame_butler_leg";
			break;
		default:
			buttonName = "ingame_butler_head";
			break;
		}
		return buttonName;
	}

	/// <summary>
	/// Gets the new part scale
	/// </summary>
	/// <returns>The part scale to set over new part.</returns>
	/// <param name="bodyPart">Body part.</param>
	public Vector3 GetNewPartScale(AssistantPart bodyPart){
		// Only x and y are scaled; z stays 1 so the part's depth is unchanged.
		Vector3 scaleAdjustment = new Vector3 (1f, 1f, 1f);
		if (bodyPart == AssistantPart.HEAD) {
			scaleAdjustment.x = 0.75f;
			scaleAdjustment.y = 0.75f;
		} else if (bodyPart == AssistantPart.LEG1) {
			scaleAdjustment.x = 0.5f;
			scaleAdjustment.y = 0.5f;
		}
		return scaleAdjustment;
	}

	/// <summary>
	/// Gets the new part offset
	/// </summary>
	/// <returns>The new part offset.</returns>
	/// <param name="bodyPart">Body part.</param>
	public Vector3 GetNewPartOffset(AssistantPart bodyPart){
		Vector3 offsetPosition = new Vector3 (0f, 0f, 0f);
		if (bodyPart == AssistantPart.HEAD) {
			offsetPosition.y = 0.02f;
		} else if (bodyPart == AssistantPart.LEG1) {
			offsetPosition.y = 0.01f;
		}
		return offsetPosition;
	}

	/// <summary>
	/// Determines if part needs to be flipped.
	/// </summary>
	/// <returns><c>true</c> if part needs flipping; otherwise, <c>false</c>.</returns>
	/// <param name="bodyPart">Body part.</param>
	public bool NeedsFlip(AssistantPart bodyPart){
		// Only the second hand is mirrored, so it can reuse the first hand's art for the other
		// side.
		return bodyPart == AssistantPart.HAND2;
	}
}
