/*
 * Loads achievement definitions from an XML data file into a lazily created singleton and keeps
 * each definition's progress in an AchievementData. It also indexes those definitions by trigger
 * type. Game code raises a trigger type with an amount, and every AchievementData registered for
 * that type adds the amount. An achievement announces, saves and logs itself only on the call that
 * first reaches its target. Per-player progress is read and written through PlayerData, while
 * special trigger types are forwarded to AchievementCustomData.
 */
using System.Collections.Generic;

/// <summary>
/// Progress record for one achievement: the count rises through Trigger or is restored by Load, and
/// the achievement is unlocked once the count reaches the target.
/// </summary>
public class AchievementData {
	
	// MEMBERS ==========================================================================
	string _name;
	string _filename;
	string _collection;
	int _targetAmount;
	int _currentAmount;
	// ==================================================================================
	
	public AchievementData(string name, string filename, string collection, int target) {
		_name = name;
		_filename = filename;
		_collection = collection;
		_targetAmount = target;
		_currentAmount = 0;
	}
	
	// PROPERTIES =======================================================================
	public string Name { get { return _name; } }
	public string Filename { get { return _filename; } }
	public string Collection { get { return _collection; } }
	public int CurrentAmount { get { return _currentAmount; } }
	public int TargetAmount { get { return _targetAmount; } }
	public bool Unlocked { get { return _currentAmount >= _targetAmount; } }
	// ==================================================================================
	
	public void Load(int amount) {
		_currentAmount = amount;
	}
	
	/// <summary>
	/// Does nothing once unlocked, so the unlock effects run only on the call that crosses the
	/// target. Example: target 5, current 4, amount 3 gives 7 and unlocks; later calls leave the
	/// count at 7.
	/// </summary>
	public void Trigger(int amount) {
		if (_currentAmount >= _targetAmount) { return; }
		
		_currentAmount += amount;
		if (_currentAmount >= _targetAmount) {			
			AppManager.GetInstance().PlaySFX("acheivement");
			NotificationManager.GetInstance().AddToNotifications(NotificationType.ACHIEVEMENT);
			NotificationManager.GetInstance().ShowAchievementNotification(Name, Filename);
			
			PlayerDataManager.GetInstance().SaveActivePlayer(true);
			LORVOZAFunctions.LogAchievementEarned(Name);
		}
	}
	
	public bool IsUnlocked() { return _currentAmount >= _targetAmount; }
}


public class AchievementManager {
	
	/// <summary>
	/// Tutorial id read from the active profile and compared with the current tutorial in
	/// CheckAchievementTutorial.
	/// </summary>
	private const int _ACHIEVEMENT_TUTORIAL = 38;
	
	// CONSTANTS ========================================================================
	private const string DATA_PREFIX = "A_";
	// ==================================================================================
	
	
	// MEMBERS ==========================================================================
	private List<AchievementData> _achievementProgress;
	private AchievementCustomData _achievementCustomData;
	
	/// <summary>
	/// Maps each trigger type named in the data file to the Trigger methods of every achievement
	/// that uses it; several achievements may share one type.
	/// </summary>
	private Dictionary<AchievementTriggerType, List<TriggerEvent>> _triggerEvents;
	// ==================================================================================
	
	
	// SINGLETON INITIALIZATION =========================================================
	private AchievementManager() {
		InitializeAchievementData();
		_achievementCustomData = new AchievementCustomData();
		_achievementCustomData.Load();
	}
	
	private static AchievementManager SINGLE_INSTANCE = null;
	
	public static AchievementManager GetInstance() {
		if (SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new AchievementManager();
		}
		return SINGLE_INSTANCE;
	}
	// ==================================================================================
	
	
	private void InitializeAchievementData() {
		// Reads only the children of the first Achievements node. Each child needs name, filename,
		// collection, amount and trigger attributes, amount must parse as an int, and trigger must
		// match an AchievementTriggerType name, or parsing throws.
		_achievementProgress = new List<AchievementData>();
		_triggerEvents = new Dictionary<AchievementTriggerType, List<TriggerEvent>>();
		
		System.Xml.XmlNodeList nodeList = XMLReaderUtils.GetMainNodesUtf8Xml("Data/AchievementsData", "Achievements");
		Assertion.Assert(nodeList.Count > 0, "AchievementData.xml failed to load. No nodes seen");
		
		for (int i = 0; i < nodeList[0].ChildNodes.Count; ++i) {
			
			string name = nodeList[0].ChildNodes[i].Attributes.GetNamedItem("name").Value;
			string filename = nodeList[0].ChildNodes[i].Attributes.GetNamedItem("filename").Value;
			string collection = nodeList[0].ChildNodes[i].Attributes.GetNamedItem("collection").Value;
			int amount = int.Parse(nodeList[0].ChildNodes[i].Attributes.GetNamedItem("amount").Value);
			string triggerString = nodeList[0].ChildNodes[i].Attributes.GetNamedItem("trigger").Value;
			AchievementTriggerType trigger = (AchievementTriggerType) System.Enum.Parse(typeof(AchievementTriggerType), triggerString);
			
			AchievementData newData = new AchievementData(name, filename, collection, amount);
			_achievementProgress.Add (newData);
			
			if (!_triggerEvents.ContainsKey(trigger)) {
				_triggerEvents.Add (trigger, new List<TriggerEvent>());
			}
			// Stores a delegate bound to this instance, so manager triggers update the same
			// objects that GetProgressList returns and that save and load walk.
			_triggerEvents[trigger].Add (newData.Trigger);
		}
	}
		
	/// <summary>
	/// A missing key loads as 0. Each key is "A_" plus the achievement name, so two entries with
	/// the same name would share one key.
	/// </summary>
	public void LoadProgressData(string playerName) {
		foreach (AchievementData data in _achievementProgress) {
			data.Load(PlayerData.GetInstance().GetPlayerInt(playerName, DATA_PREFIX+data.Name, 0));
		}
		_achievementCustomData.LoadPlayerProgress(playerName);
		UnityEngine.Debug.Log("Achievement progress for "+playerName+" loaded.");
	}
	
	public void SaveProgressData(string playerName) {
		foreach (AchievementData data in _achievementProgress) {
			PlayerData.GetInstance().SetPlayerInt(playerName, DATA_PREFIX+data.Name, data.CurrentAmount);
		}
		_achievementCustomData.SavePlayerProgress(playerName);
	}
	
	/// <summary>
	/// Returns the manager's own list rather than a copy.
	/// </summary>
	public List<AchievementData> GetProgressList() {
		return _achievementProgress;
	}
		
	public void Trigger(AchievementTriggerType type) {
		Trigger(type, 1);
	}
	
	/// <summary>
	/// An unknown type only logs a warning. Otherwise each registered achievement receives the
	/// amount, in data-file order.
	/// </summary>
	public void Trigger(AchievementTriggerType type, int amount) {
		if (!_triggerEvents.ContainsKey(type)) {
			UnityEngine.Debug.LogWarning("Warning! Trigger list does not contain "+type.ToString());
			return;
		}
		
		foreach (TriggerEvent achievement in _triggerEvents[type]) {
			achievement(amount);
		}
	}
	
	/// <summary>
	/// ALL_STATIONS_MAXED goes to the station-upgrade handler with param; every other type goes to
	/// the custom data's generic Trigger.
	/// </summary>
	public void CustomTrigger(AchievementTriggerType type, int param) {
		if (type == AchievementTriggerType.ALL_STATIONS_MAXED) {
			_achievementCustomData.TriggerStationUpgrade(param);
		} else {
			_achievementCustomData.Trigger(type, param);
		}
	}
	
	/// <summary>
	/// Returns false if tutorial 38 is already marked done (value 1) or nothing is unlocked.
	/// Otherwise it asks TutorialManager for the achievements tutorial and returns true only if
	/// that made tutorial 38 the current one.
	/// </summary>
	public bool CheckAchievementTutorial() {
		bool tutorialDone = (PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(_ACHIEVEMENT_TUTORIAL) == 1);
		if (tutorialDone) { return false; }
		
		bool unlocked = false;
		for (int i = 0; i < _achievementProgress.Count; i++) {
			if (_achievementProgress[i].IsUnlocked()) {
				unlocked = true;
				break;
			}
		}
		
		if (unlocked) {
			TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.ACHIEVEMENTS, -1);
			if (TutorialManager.GetInstance().GetCurrentTutorialID() == _ACHIEVEMENT_TUTORIAL) {
				return true;
			}
		}
	
		return false;
	}
	
	/// <summary>
	/// Matches AchievementData.Trigger so its bound instances can be stored per trigger type.
	/// </summary>
	private delegate void TriggerEvent(int amount);
}
