/*
 * Lazily created singleton that sets up at most one side quest per interior level and routes game
 * events to it. Prepare looks up quest data by town and level index, builds the handler subclass
 * for that type, hooks its finish callback and fills the HUD. Mouse, update and station events
 * reach the handler only while _hasSideQuest is set. A protect-VIP quest hooks its finish callback
 * to failure, which zeroes the level total and raises _failEvent; other types add their reward
 * score. Destroy tears down the handler and the parent object.
 */
using UnityEngine;

public class SideQuestManager
{
	static SideQuestManager SINGLE_INSTANCE = null;
	public static SideQuestManager GetInstance()
	{
		if(SINGLE_INSTANCE == null)
			SINGLE_INSTANCE = new SideQuestManager();
		return SINGLE_INSTANCE;
	}


	
	GameObject _parentObject = null;
	SideQuestData _currentData = null;
	SideQuest _sqHandler = null;

	bool _hasSideQuest = false;
	bool _hasVIP = false;

	public delegate void FailEvent();
	public FailEvent _failEvent = null;
	
	public void Initialize()
	{
		// Unity's == treats a destroyed object as null, so a parent removed by Destroy is
		// recreated here.
		if(_parentObject == null)
		{
			_parentObject = new GameObject();
			_parentObject.name = "SideQuestManager";
		}
		
		_currentData = null;
		_sqHandler = null;

		_hasSideQuest = false;
		_hasVIP = false;
	}
	
	public void Prepare()
	{
		// Non-interior levels return before Initialize, so whatever the previous Prepare set up is
		// left as it was.
		if(LevelManager.GetInstance()._levelData._interior == false)
			return;

		Initialize();

		int mapID = LevelManager.GetInstance()._townID;
		int levelID = LevelManager.GetInstance()._levelIndex;
		_currentData = SideQuestDataManager.GetInstance().GetSideQuest(mapID,levelID);
		if(_currentData == null)
			return;

		if(_currentData._type == SideQuestType.CLEAN_STATIONS)
		{
			CleaningSideQuest refCS = new CleaningSideQuest();
			refCS.Create(_currentData,_parentObject);
			refCS.Prepare();
			_sqHandler = (SideQuest)refCS;
		}
		else if(_currentData._type == SideQuestType.REPAIR_STATION)
		{
			// A repair quest is built only when this check passes; otherwise _sqHandler stays null
			// and the level runs without a side quest.
			if(CheckPreviousMatchThreeFailed())
			{
				RepairSideQuest refRS = new RepairSideQuest();
				refRS.Create(_currentData,_parentObject);
				refRS.Prepare();
				_sqHandler = (SideQuest)refRS;
			}
		}
		else if(_currentData._type == SideQuestType.COLLECT_ITEMS)
		{
			CollectSideQuest refCS = new CollectSideQuest();
			refCS.Create(_currentData,_parentObject);
			refCS.Prepare();
			_sqHandler = (SideQuest)refCS;
		}
		else if(_currentData._type == SideQuestType.MOVE_ITEMS)
		{
			MovingSideQuest refCS = new MovingSideQuest();
			refCS.Create(_currentData,_parentObject);
			refCS.Prepare();
			_sqHandler = (SideQuest)refCS;
		}
		else if(_currentData._type == SideQuestType.PROTECT_VIP)
		{
			ProtectSideQuest refCS = new ProtectSideQuest();
			refCS.Create(_currentData,_parentObject);
			refCS.Prepare();
			_sqHandler = (SideQuest)refCS;

			_hasVIP = true;
		}

		if(_sqHandler != null)
		{
			// For a VIP quest the handler's finish event counts as a failure rather than a reward.
			if(_currentData._type == SideQuestType.PROTECT_VIP)
				_sqHandler._finishedSideQuestEvent = new SideQuest.FinishedSidequestEvent(FailedSideQuest);
			else
				_sqHandler._finishedSideQuestEvent = new SideQuest.FinishedSidequestEvent(FinishedSideQuest);

			_hasSideQuest = true;
			//setup the sidequest ui
			MainHud refHud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
			refHud.SetupSideQuest(_currentData);
			// The HUD counter starts at zero out of the handler's item count, for example "0/5".
			refHud.SetSideQuestText("0/"+_sqHandler._itemCount);
		}
		else
			_hasSideQuest = false;
	}

	public void Destroy()
	{
		_currentData = null;
		if(_sqHandler != null)
			_sqHandler.Destroy();
		_sqHandler = null;
		_hasSideQuest = false;
		_hasVIP = false;
		UnityEngine.Object.Destroy(_parentObject);
	}

	bool CheckPreviousMatchThreeFailed()
	{
		// Only the first match-3 level of a town looks back at the previous town; for town 3 it
		// reads score index 2, and a score of zero or less counts as failed. Any other level index
		// returns true.
		if(_currentData._levelIdx == 0) //the first match3 level in a town
		{
			int prevTown = LevelManager.GetInstance()._townID - 1;
			int score = PlayerDataManager.GetInstance().GetActiveProfile()._townMatch3Scores[prevTown];
			return score <= 0 ? true : false;
		}
		return true;
	}

	//tutorials
	public void ShowTutorials()
	{
		if(_currentData == null)
			return;

		if(_currentData._type == SideQuestType.REPAIR_STATION || _currentData._type == SideQuestType.PROTECT_VIP || _currentData._type == SideQuestType.COLLECT_ITEMS)
		{
			if(_sqHandler != null)
			{
				_sqHandler.PrepareTutorials();
			}
		}
	}

	//sidequest events
	public void ProcessTutorial()
	{
		if(_currentData == null)
			return;
		
		if(_currentData._type == SideQuestType.REPAIR_STATION)
		{
			if(_sqHandler != null)
				_sqHandler.ProcessTutorials();
		}
	}
	
	public void StationCleaned(Station st)
	{
		if(!_hasSideQuest)
			return;
			
		if(_sqHandler == null || _currentData == null)
			return;
			
		if(_currentData._type == SideQuestType.CLEAN_STATIONS)
		{
			CleaningSideQuest refCS = (CleaningSideQuest)_sqHandler;
			refCS.CheckStationCleaned(st);
		}
	}
	
	public void StationRepaired(Station st)
	{
		if(!_hasSideQuest)
			return;
			
		if(_sqHandler == null || _currentData == null)
			return;
			
		if(_currentData._type == SideQuestType.REPAIR_STATION)
		{
			RepairSideQuest refRS = (RepairSideQuest)_sqHandler;
			refRS.CheckRepairedStation(st);
		}
	}

	/// <summary>
	/// Returns false when there is no side quest, otherwise whatever the handler reports for the
	/// press.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		if(!_hasSideQuest)
			return false;
		return _sqHandler.MouseDown(x,y);
	}
	
	public void MouseMove(float x, float y)
	{
		if(!_hasSideQuest)
			return;
		_sqHandler.MouseMove(x,y);
	}
	
	public bool MouseUp(float x, float y)
	{
		if(!_hasSideQuest)
			return false;
		return _sqHandler.MouseUp(x,y);
	}
	
	public void Update()
	{
		if(_hasSideQuest)
			_sqHandler.Update();
	}

	
	//to show vip image
	public bool HasVIP()
	{
		// Once the VIP is found dead the flag stays false, so later calls skip the handler check.
		if(_hasVIP)
			_hasVIP = IsVipAlive();
		return _hasVIP;
	}

	public string GetVIPImage()
	{
		string vipname = string.Empty;

		if(_currentData != null && _currentData._type == SideQuestType.PROTECT_VIP)
		{
			vipname = _currentData.GetData("animatedsprite");
		}
		return vipname;
	}
	public string GetVIPIntro()
	{
		string vipname = string.Empty;
		
		if(_currentData != null && _currentData._type == SideQuestType.PROTECT_VIP)
		{
			vipname = _currentData.GetData("intro");
		}
		return vipname;
	}
	
	/// <summary>
	/// This and the VIP methods below cast the handler to ProtectSideQuest, so callers need an
	/// active protect-VIP quest.
	/// </summary>
	public GameObject GetVIPObject()
	{
		return ((ProtectSideQuest)_sqHandler).GetVIPObject();
	}
	
	public bool IsVipAlive()
	{
		return ((ProtectSideQuest)_sqHandler).IsAlive();
	}

	public void HitVIP()
	{
		((ProtectSideQuest)_sqHandler).HitVip();
		_hasVIP = IsVipAlive();
	}

	/// <summary>
	/// For a VIP quest the health bar is hidden; a living VIP plays its thank-you animation and the
	/// level does not fail, while a dead VIP returns true.
	/// </summary>
	public bool CauseLevelFail()
	{
		if(!_hasSideQuest)
			return false;

		if(_currentData._type == SideQuestType.PROTECT_VIP)
		{
			((ProtectSideQuest)_sqHandler).HideHealthBar();
			bool isAlive = IsVipAlive();
			if(isAlive)
				((ProtectSideQuest)_sqHandler).PlayThankfulAnimation();
			return !isAlive;
		}
		return false;
	}

	public void FinishedSideQuest()
	{
		// The reward is read from the quest's "reward" data and added to the level score.
		int rewardScore = _currentData.GetDataInt("reward");
		LevelManager.GetInstance().AddScore(rewardScore, true);
	}

	public void FailedSideQuest()
	{
		LevelManager.GetInstance()._totalScore = 0;
		if(_failEvent !=null)
			_failEvent();
	}

	/// <summary>
	/// At level end a living VIP plays the thank-you animation and grants the reward through
	/// FinishedSideQuest.
	/// </summary>
	public void CheckLevelEnd()
	{
		if(!_hasSideQuest)
			return;

		if(_currentData._type == SideQuestType.PROTECT_VIP)
		{
			if(IsVipAlive())
			{
				((ProtectSideQuest)_sqHandler).PlayThankfulAnimation();
				FinishedSideQuest();
			}
		}
	}

}
