/*
 * Tracks local player profiles: the list of names, the loaded profile for each name, and which one
 * is active. This state is mirrored into PlayerData under the All_Players and Active_User keys,
 * with the player list stored as one colon-separated string. The constructor rebuilds the list and
 * the profiles from that string and loads the active profile. Adding, switching or removing a
 * player saves the outgoing state and writes PlayerData to file, so the stored keys follow the
 * in-memory ones.
 */
using System;
using System.Collections.Generic;

public class PlayerDataManager {
    private ProfileData _active;
    public bool _tempProfileAdded;
    private List<string> _allPlayers = new List<string>();
    private Dictionary<string, ProfileData> _profileDictionary = new Dictionary<string, ProfileData>();
    /// //////////////////////  Singleton Methods
    private static PlayerDataManager SINGLE_INSTANCE = null;
    public static PlayerDataManager GetInstance() {
        if (SINGLE_INSTANCE == null)
            SINGLE_INSTANCE = new PlayerDataManager();
        return SINGLE_INSTANCE;
    }
    public PlayerDataManager() {
        string _all_players = PlayerData.GetInstance().GetString("All_Players", string.Empty);
        string[] allPlayerNames = _all_players.Split(new char[] { ':' });
        if (allPlayerNames.Length < 1) {
            if (GlobalVariables.SINGLE_PROFILE)
                AddPlayer(GlobalVariables.ANDROID_PROFILE);
            else
                AddPlayer(GlobalVariables.DEFAULT_PROFILE);
            _tempProfileAdded = true;
            _all_players = PlayerData.GetInstance().GetString("All_Players", string.Empty);
            allPlayerNames = _all_players.Split(new char[] { ':' });
        }
        else {
            // Empty names are skipped because AddPlayer appends ':' plus the name, so the stored
            // string can begin with a colon.
            foreach (var player in allPlayerNames) {
                if (player == string.Empty)
                    continue;
                _allPlayers.Add(player);
            }
            foreach (var playerName in allPlayerNames) {
                // load playerData
                if (playerName == string.Empty)
                    continue;
                ProfileData newProfileData = new ProfileData(playerName);
                // HasProfile ignores case, so names that differ only in case get a single profile
                // under the first spelling. A later lookup by the other spelling finds nothing,
                // because the dictionary is case-sensitive.
                if (!HasProfile(playerName))
                    _profileDictionary.Add(playerName, newProfileData);
            }
        }
        string active = PlayerData.GetInstance().GetString("Active_User", string.Empty);
        _active = GetProfileData(active);
        if (_active != null)
            _active.Load();
    }

    ///END - Singleton Methods

    public void AddPlayer(string name, bool newProfile = false) {
        // This duplicate check is case-sensitive, unlike HasProfile.
        if (_profileDictionary.ContainsKey(name))
            return;

        ProfileData data = new ProfileData(name);
        _profileDictionary.Add(name, data);

        // The new profile becomes active and is saved with saveAchievements false before its name
        // joins the stored list.
        PlayerData.GetInstance().SetString("Active_User", name);

        _active = data;
        if (newProfile)
            _active._newProfile = newProfile;

        SaveActivePlayer(false);
        _allPlayers.Add(name);

        string all_players = PlayerData.GetInstance().GetString("All_Players", null);
        // A null or empty stored list yields a leading colon, as in ':Ann'. SaveData later
        // rewrites the list without it.
        all_players = all_players + ":" + name;
        PlayerData.GetInstance().SetString("All_Players", all_players);

        PlayerData.GetInstance().WriteToFile();

        PlayerData.GetInstance().AddPlayer(name);
    }

    /// <summary>
    /// True only when the name appears both in the name list and among the profile keys, compared
    /// case-insensitively.
    /// </summary>
    public bool HasProfile(string name) {
        string fixedName = name.ToLower();
        foreach (var item in _allPlayers) {
            string fixedItem = item.ToLower();
            if (fixedName == fixedItem) {
                foreach (var dataInDict in _profileDictionary.Keys) {
                    string fixedKey = dataInDict.ToLower();
                    if (fixedKey == fixedName)
                        return true;
                }
            }
        }
        return false;
    }
    public ProfileData GetProfileData(string name) {
        ProfileData profile = null;
        if (_profileDictionary.ContainsKey(name)) {
            profile = _profileDictionary[name];
        }
        return profile;
    }

    /// <summary>
    /// The outgoing profile is saved even when the requested name is unknown. In that case it stays
    /// active and false is returned.
    /// </summary>
    public bool SetActiveProfile(string name) {
        // save the current active proile
        if (_active != null)
            _active.Save(true);
        ProfileData nextProfile = GetProfileData(name);
        if (nextProfile != null) {
            _active = nextProfile;
            _active.Load();
            SaveActivePlayer();
            PlayerData.GetInstance().WriteToFile();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Needs an active profile; with none, the _name access throws.
    /// </summary>
    public void SaveActivePlayer(bool saveAchievements = true) {
        PlayerData.GetInstance().SetString("Active_User", _active._name);
        _active.Save(saveAchievements);

    }
    /// <summary>
    /// After deleting, the first remaining name becomes active. With no names left, it returns
    /// false and leaves no active profile, so the next GetActiveProfile call creates one.
    /// </summary>
    public bool RemoveProfile(string name) {
        UnityEngine.Debug.Log("DELETING: " + name);

        ProfileData oldProfile = GetProfileData(name);
        if (oldProfile != null)
            oldProfile.DeleteData();
        _profileDictionary.Remove(name);
        _allPlayers.Remove(name);
        _active = null;
        SaveData();
        PlayerData.GetInstance().DeletePlayerData(name);
        if (_allPlayers.Count > 0) {
            _active = GetProfileData(_allPlayers[0]);
            SaveActivePlayer();
            PlayerData.GetInstance().WriteToFile();
            return true;
        }
        else {

            return false;
        }
    }

    public void SaveData() {
        string all_players = string.Empty;
        // Joins the names with ':' between them and no leading or trailing colon, so Ann and Bo
        // give 'Ann:Bo'.
        for (int i = 0; i < _allPlayers.Count; i++) {
            all_players = all_players + _allPlayers[i];
            if (i < _allPlayers.Count - 1)
                all_players = all_players + ":";
        }
        PlayerData.GetInstance().SetString("All_Players", all_players);
        PlayerData.GetInstance().WriteToFile();
    }

    /// <summary>
    /// Returns the live list, so changes by the caller alter the manager's list without updating
    /// the stored string.
    /// </summary>
    public List<string> GetAllPlayers() {
        return _allPlayers;
    }

    public ProfileData GetActiveProfile() {
        // With no active profile, adds one named from the PLAYER_NAME text and sets
        // _tempProfileAdded. If a profile of that name already exists, AddPlayer returns early and
        // null comes back.
        if (_active == null) {
            AddPlayer(Language.Get("PLAYER_NAME"));
            _tempProfileAdded = true;
        }
        return _active;
    }
}
