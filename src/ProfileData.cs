using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's progress, stored in that player's key/value file through PlayerData. The fields
/// below are copied into the store by Save and read back by Load; the values kept per id (level
/// scores, tutorials, stations, assistants, zombies) are read and written in the store directly.
/// Save writes the whole store to the player's file; the saves of a result (scores, tutorials,
/// bonuses, found body parts) call it themselves.
/// </summary>
public class ProfileData {
	private const float _UPGRADE_DISCOUNT = 0.75f;
	private const float _POWERUP_BOOST = 1.5f;

	public string _name;
	public bool _newProfile;

	public int _money;
	public GameMode _gameMode;
	public int _currentTownID;
	public int _currentLevelIndex;
	public int _highestTown;
	public int _highestLevelIndex;
	// Indexed by town id.
	public int[] _townMatch3Scores;

	public int _lastAssistantID;
	public int _lastAssistantPart;

	private int _bonnieLevel;
	private bool _hasUpgradeDiscounts;
	private bool _hasPowerUpBoost;

	/// <summary>
	/// Takes what the store already holds for the name; a name with no data gets a new profile at
	/// the level data's first town and level.
	/// </summary>
	public ProfileData(string name) {
		_name = name;
		ReadValues();
	}

	public bool HasUpgradeDiscounts { get { return _hasUpgradeDiscounts; } }
	public bool HasPowerUpBoost { get { return _hasPowerUpBoost; } }

	public void Save(bool saveAchievements) {
		SetInt("Money", _money);
		SetInt("GameMode", (int)_gameMode);
		SetInt("CurrentTown", _currentTownID);
		SetInt("CurrentLevel", _currentLevelIndex);
		SetInt("HighestTown", _highestTown);
		SetInt("HighestLevel", _highestLevelIndex);
		for (int town = 0; town < _townMatch3Scores.Length; town++) {
			SetInt("Match3Score_" + town, _townMatch3Scores[town]);
		}
		SetInt("LastAssistantID", _lastAssistantID);
		SetInt("LastAssistantPart", _lastAssistantPart);
		SetInt("BonnieLevel", _bonnieLevel);
		SetInt("UpgradeDiscounts", _hasUpgradeDiscounts ? 1 : 0);
		SetInt("PowerUpBoost", _hasPowerUpBoost ? 1 : 0);

		if (saveAchievements) {
			AchievementManager.GetInstance().SaveProgressData(_name);
		}
		PlayerData.GetInstance().WriteToFilePlayer(_name);
	}

	public void Load() {
		ReadValues();
		AchievementManager.GetInstance().LoadProgressData(_name);
	}

	/// <summary>
	/// Clears every key of the player, achievements included, writes the emptied file and returns
	/// the fields to a new profile's values.
	/// </summary>
	public void DeleteData() {
		PlayerData.GetInstance().DeletePlayerAll(_name);
		PlayerData.GetInstance().WriteToFilePlayer(_name);
		ReadValues();
	}

	private void ReadValues() {
		// Town ids start where the level data starts; the match-three scores need a slot for each.
		int firstTown = -1;
		int lastTown = 0;
		foreach (int id in LevelDataManager.GetInstance()._townDatabase.Keys) {
			if (firstTown < 0 || id < firstTown) firstTown = id;
			if (id > lastTown) lastTown = id;
		}

		_money = GetInt("Money", 0);
		_gameMode = (GameMode)GetInt("GameMode", (int)GameMode.UNSET);
		_currentTownID = GetInt("CurrentTown", firstTown);
		_currentLevelIndex = GetInt("CurrentLevel", 0);
		_highestTown = GetInt("HighestTown", firstTown);
		_highestLevelIndex = GetInt("HighestLevel", 0);
		_townMatch3Scores = new int[lastTown + 1];
		for (int town = 0; town < _townMatch3Scores.Length; town++) {
			_townMatch3Scores[town] = GetInt("Match3Score_" + town, 0);
		}
		_lastAssistantID = GetInt("LastAssistantID", 0);
		_lastAssistantPart = GetInt("LastAssistantPart", 0);
		_bonnieLevel = GetInt("BonnieLevel", 0);
		_hasUpgradeDiscounts = GetInt("UpgradeDiscounts", 0) == 1;
		_hasPowerUpBoost = GetInt("PowerUpBoost", 0) == 1;
	}

	private int GetInt(string key, int defaultValue) {
		return PlayerData.GetInstance().GetPlayerInt(_name, key, defaultValue);
	}

	private void SetInt(string key, int value) {
		PlayerData.GetInstance().SetPlayerInt(_name, key, value);
	}

	// LEVELS ===========================================================================
	/// <summary>
	/// Any town and level index may be asked; one never scored gives 0.
	/// </summary>
	public int GetScore(int town, int level) {
		return GetInt("Score_" + town + "_" + level, 0);
	}

	/// <summary>
	/// The earnings go to the money; the level keeps its best score.
	/// </summary>
	public void SaveScore(int town, int level, int score) {
		_money += score;
		if (score > GetScore(town, level)) {
			SetInt("Score_" + town + "_" + level, score);
		}
		Save(false);
	}

	public int GetMatchThreeScore(int town) {
		return _townMatch3Scores[town];
	}

	public void SaveMatch3Score(int town, int score) {
		_money += score;
		if (score > _townMatch3Scores[town]) {
			_townMatch3Scores[town] = score;
		}
		Save(false);
	}

	/// <summary>
	/// Called when a level starts: it becomes the current one, and the highest one if it is
	/// further on.
	/// </summary>
	public void UpdateHighestTown(int town, int level) {
		_currentTownID = town;
		_currentLevelIndex = level;
		if (town > _highestTown || (town == _highestTown && level > _highestLevelIndex)) {
			_highestTown = town;
			_highestLevelIndex = level;
		}
	}

	public int GetTutorial(int id) {
		return GetInt("Tutorial_" + id, 0);
	}

	public void SaveTutorial(int id, int value) {
		SetInt("Tutorial_" + id, value);
		Save(false);
	}

	// ZOMBIES ==========================================================================
	public void SetNewZombieAsSeen(int id) {
		SetInt("ZombieSeen_" + id, 1);
	}

	public bool IsZombieSeen(int id) {
		return GetInt("ZombieSeen_" + id, 0) == 1;
	}

	/// <summary>
	/// Keeps the zombies of the current level, the one the last UpdateHighestTown named.
	/// </summary>
	public void SetZombieSpriters(List<string> spriters) {
		PlayerData.GetInstance().SetPlayerString(_name, "Spriters_" + _currentTownID + "_" + _currentLevelIndex, string.Join(",", spriters.ToArray()));
	}

	public List<string> GetSpritersAt(int town, int level) {
		string spriters = PlayerData.GetInstance().GetPlayerString(_name, "Spriters_" + town + "_" + level, string.Empty);
		return new List<string>(spriters.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
	}

	// UPGRADES =========================================================================
	/// <summary>
	/// Keyed by station id and station number; a station never upgraded is at level 0.
	/// </summary>
	public int GetStationUpgrade(StationSavedData data) {
		return GetInt("Station_" + data._dataID + "_" + data._stationNumber, 0);
	}

	public void SetStationUpgrades(StationSavedData data) {
		SetInt("Station_" + data._dataID + "_" + data._stationNumber, data._upgradeLevel);
	}

	public int GetBonnieLevel() {
		return _bonnieLevel;
	}

	public void SetBonnieLevel(int level) {
		_bonnieLevel = level;
	}

	public void ActivateUpgradeDiscounts() {
		_hasUpgradeDiscounts = true;
		Save(false);
	}

	public float GetUpgradePriceModifier() {
		return _hasUpgradeDiscounts ? _UPGRADE_DISCOUNT : 1f;
	}

	public void ActivatePowerupBoost() {
		_hasPowerUpBoost = true;
		Save(false);
	}

	public float GetPowerUpBoostModifier() {
		return _hasPowerUpBoost ? _POWERUP_BOOST : 1f;
	}

	// ASSISTANTS =======================================================================
	/// <summary>
	/// 0 while the assistant is not hired, 1 when hired, 2 when upgraded.
	/// </summary>
	public int GetAssistant(int id) {
		return GetInt("Assistant_" + id, 0);
	}

	public void SaveAssistant(int id, int level) {
		SetInt("Assistant_" + id, level);
	}

	public int GetAssistantAssignment(int id) {
		return GetInt("AssistantStation_" + id, 0);
	}

	public void SaveAssistantAssignment(int id, int station) {
		SetInt("AssistantStation_" + id, station);
	}

	public int GetAssistantAssignmentStNumber(int id) {
		return GetInt("AssistantStNumber_" + id, 0);
	}

	public void SaveAssistantAssignmentStNumber(int id, int number) {
		SetInt("AssistantStNumber_" + id, number);
	}

	public int GetAssistantBodyPart(int id, int part) {
		return GetInt("AssistantPart_" + id + "_" + part, 0);
	}

	public void SaveAssistantBodyPart(int id, int part, int value) {
		SetInt("AssistantPart_" + id + "_" + part, value);
		Save(false);
	}

	/// <summary>
	/// Complete once every body part has been found.
	/// </summary>
	public bool IsAssistantComplete(int id) {
		for (int part = 0; part < (int)AssistantPart.COUNT; part++) {
			if (GetAssistantBodyPart(id, part) <= 0) {
				return false;
			}
		}
		return true;
	}

	public bool HasCompleteButler() {
		foreach (int id in GMDataManager.GetInstance()._assistantDatabase.Keys) {
			if (IsAssistantComplete(id)) {
				return true;
			}
		}
		return false;
	}

	public bool HasSavedBodyParts() {
		foreach (int id in GMDataManager.GetInstance()._assistantDatabase.Keys) {
			for (int part = 0; part < (int)AssistantPart.COUNT; part++) {
				if (GetAssistantBodyPart(id, part) > 0) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when a part was found in the last level played; SetupBodyPart clears it at each level.
	/// </summary>
	public bool HasNewAssistantPart() {
		return _lastAssistantID > 0;
	}
}
