/*
 * Keeps one shared instance that owns a window for each station type in the level and caches the
 * level data for each microgame. LoadMicrogames must run before ShowMicrogame; it builds one
 * window for each distinct station type in the station list and registers it with the UI. Each
 * Get...Data method loads its level data on the first request and returns the cached object
 * afterwards, treating level 0 as level 1. The whack helper is created with the manager and set up
 * for a town by LoadWhackHelper.
 */
using UnityEngine;
using System.Collections.Generic;

public class MicrogameManager
{
	private static MicrogameManager _instance;
	
	/// <summary>
	/// Filled by LoadMicrogames with one window for each distinct station type present.
	/// </summary>
	private Dictionary<StationType, MicrogamesWindow> microGames;
	
	/// <summary>
	/// Caches keyed by level ID. They are only ever added to here, so loaded data stays for the
	/// lifetime of the manager.
	/// </summary>
	private Dictionary<int, ChemicalZData> chemZData;
	private Dictionary<int, BoneFixData> boneFixData;
	private Dictionary<int, FeedingGameData> feedingData;
	private Dictionary<int, CleaningGameData> cleaningData;
	private Dictionary<int, ToothbrushGameData> toothbrushData;
	private Dictionary<int, PhotoGameData> photoData;
	private Dictionary<int, FlowerArrangementData> flowerData;
	private Dictionary<int, MakeupGameData> makeupData;
	
	private GraveWhackHelper whackHelper;

	private MicrogameManager()
	{
		chemZData = new Dictionary<int, ChemicalZData>();
		boneFixData = new Dictionary<int, BoneFixData>();
		feedingData = new Dictionary<int, FeedingGameData>();
		cleaningData = new Dictionary<int, CleaningGameData>();
		toothbrushData = new Dictionary<int, ToothbrushGameData>();
		photoData = new Dictionary<int, PhotoGameData>();
		flowerData = new Dictionary<int, FlowerArrangementData>();
		makeupData = new Dictionary<int, MakeupGameData>();
		
		whackHelper = new GraveWhackHelper();
	}

	public static MicrogameManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MicrogameManager();
		}

		return _instance;
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException if LoadMicrogames built no window for
	/// this station's type. The black fade is skipped in LOCA mode.
	/// </summary>
	public void ShowMicrogame(Station station)
	{
		UIManager.GetInstance().Show(microGames[station._type]._uiType);
		if (PlayerDataManager.GetInstance().GetActiveProfile()._gameMode != GameMode.LOCA)
		{
			UIManager.GetInstance().ShowBlackFade();
		}
		
		microGames[station._type].SetupMicrogame(station);
		Singleton.GetInstance()._activeMicrogamesWindow = microGames[station._type];
		// The new window takes on the current global pause state at once.
		microGames[station._type].SetPause(Singleton.GetInstance().CheckPause());
	}
	
	public void LoadMicrogames()
	{
		if (microGames != null)
		{
			microGames.Clear();
		}
		else
		{
			microGames = new Dictionary<StationType, MicrogamesWindow>();
		}
		
		// Collects each type only once, so the Add call in AddMicrogame never meets a duplicate
		// key.
		List<StationType> stations = new List<StationType>();
		foreach (Station station in StationManager.GetInstance()._stationList)
		{
			if (!stations.Contains(station._type))
			{
				stations.Add(station._type);
			}
		}
		
		foreach (StationType station in stations)
		{
			AddMicrogame(station);
		}
	}
	
	private void AddMicrogame(StationType type)
	{
		switch (type)
		{
		case StationType.CHEMICALZ:
			microGames.Add(type, new ChemicalZ());
			break;
		
		case StationType.BONEFIX:
			microGames.Add(type, new FixBones());
			break;
			
		case StationType.FEEDING:
			microGames.Add(type, new FeedingGame());
			break;
			
		case StationType.CLEANSING:
			microGames.Add(type, new CleansingGame());
			break;
			
		case StationType.TOOTHBRUSH:
			microGames.Add(type, new ToothbrushGame());
			break;
			
		case StationType.PICTURE:
			microGames.Add(type, new PhotoGame());
			break;
			
		case StationType.FLOWER:
			microGames.Add(type, new FlowerArrangement());
			break;
			
		case StationType.MAKEUP:
			microGames.Add(type, new MakeupGame());
			break;
			
		// Unlisted station types return before Initialize, so they get no window, and showing one
		// of them would throw.
		default:
			return;
		}
		
		microGames[type].Initialize();
		microGames[type].SetupMobileScaling();
		UIManager.GetInstance().AddWindow(microGames[type]);
	}
	
	/// <summary>
	/// Level 0 is mapped to 1, so GetChemicalZData(0) and GetChemicalZData(1) return the same
	/// cached object; the other getters follow the same pattern.
	/// </summary>
	public ChemicalZData GetChemicalZData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		if (!chemZData.ContainsKey(levelID))
		{
			chemZData.Add(levelID, new ChemicalZData());
			chemZData[levelID].Load(levelID);
		}
		
		return chemZData[levelID];
	}

	public BoneFixData GetBoneFixData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}

		if (!boneFixData.ContainsKey(levelID))
		{
			boneFixData.Add(levelID, new BoneFixData());
			boneFixData[levelID].Load(levelID);
		}

		return boneFixData[levelID];
	}
	
	public FeedingGameData GetFeedingGameData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		if (!feedingData.ContainsKey(levelID))
		{
			feedingData.Add(levelID, new FeedingGameData());
			feedingData[levelID].Load(levelID);
		}
		
		return feedingData[levelID];
	}
	
	public CleaningGameData GetCleaningGameData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		if (!cleaningData.ContainsKey(levelID))
		{
			cleaningData.Add(levelID, new CleaningGameData());
			cleaningData[levelID].Load(levelID);
		}
		
		return cleaningData[levelID];
	}
	
	public ToothbrushGameData GetToothbrushData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		Debug.Log("GetToothbrushData " + levelID);
		
		if (!toothbrushData.ContainsKey(levelID))
		{
			toothbrushData.Add(levelID, new ToothbrushGameData());
			toothbrushData[levelID].Load(levelID);
		}
		
		return toothbrushData[levelID];
	}
	
	public PhotoGameData GetPhotoData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		Debug.Log("GetPhotoData " + levelID);
		
		if (!photoData.ContainsKey(levelID))
		{
			photoData.Add(levelID, new PhotoGameData());
			photoData[levelID].Load(levelID);
		}
		
		return photoData[levelID];
	}
	
	public FlowerArrangementData GetFlowerData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		Debug.Log("GetFlowerData " + levelID);
		
		if (!flowerData.ContainsKey(levelID))
		{
			flowerData.Add(levelID, new FlowerArrangementData());
			flowerData[levelID].Load(levelID);
		}
		
		return flowerData[levelID];
	}
	
	public MakeupGameData GetMakeupData(int levelID)
	{
		if (levelID == 0)
		{
			levelID = 1;
		}
		
		Debug.Log("GetMakeupData " + levelID);
		
		if (!makeupData.ContainsKey(levelID))
		{
			makeupData.Add(levelID, new MakeupGameData());
			makeupData[levelID].Load(levelID);
		}
		
		return makeupData[levelID];
	}
	
	/// <summary>
	/// Re-initialises the single helper for the given town instead of creating a new one.
	/// </summary>
	public void LoadWhackHelper(int townID)
	{
		whackHelper.Initialize(townID);
	}
	
	public GraveWhackHelper GetWhackHelper()
	{
		return whackHelper;
	}
}
