/*
 * Runs a side quest in which stations named by the quest data are marked messy and must be
 * cleaned. Prepare reads a count and that many station type IDs from Data. For each type it asks
 * StationManager for a vacant station and tracks the stations found, each with a cleaned flag at
 * the same index in a second list. CheckStationCleaned is called with stations as they change.
 * When a tracked station turns clean it updates the HUD counter, and once every flag is true it
 * ends the quest through CompletedSideQuest.
 */
using UnityEngine;
using System.Collections.Generic;

public class CleaningSideQuest : SideQuest
{
	private List<Station> _stationList;
	/// <summary>
	/// Runs parallel to _stationList: index i tells whether station i has been seen clean. Both
	/// lists are appended together, so their counts stay equal.
	/// </summary>
	private List<bool> _stationCleaned;
	
	public override void Prepare()
	{
		PrepareStationList();
	}
	
	private void PrepareStationList()
	{
		int dirtycount = int.Parse(Data.GetData("dirty_count"));
		List<int> stationIDList = new List<int>();
		_stationList = new List<Station>();
		_stationCleaned = new List<bool>();
		// Keys are numbered from 1, so a dirty_count of 3 reads station1, station2 and station3.
		for (int i = 1; i <= dirtycount; i++)
		{
			int stationtype = int.Parse(Data.GetData("station" + i.ToString()));
			stationIDList.Add(stationtype);
		}
		for (int i = 0; i < stationIDList.Count; i++)
		{
			int ID = stationIDList[i];
			Station station = StationManager.GetInstance().GetVacantStation(ID);
			// A type with no vacant station is skipped, so the tracked list can be shorter than
			// dirty_count.
			if (station != null)
			{
				station.SetMessyStation(true);
				_stationList.Add(station);
				_stationCleaned.Add(false);
				AssistantManager.GetInstance().StationNeedsCleaning(station);
			}
		}
		NotificationManager.GetInstance().AddToNotifications(NotificationType.SIDEQUEST_COLLECTION);
		Notification notification = NotificationManager.GetInstance().GetNotification(NotificationType.SIDEQUEST_COLLECTION);
		if (notification != null)
		{
			notification.SetText(Language.Get(Data.GetData("text_start")));
			notification.SetIcon(Data.GetData("icon"));
		}
		_itemCount = Data.GetDataInt("dirty_count");
	}
	
	public override void Destroy()
	{
		if (_stationList != null)
			_stationList.Clear();
		if (_stationCleaned != null)
			_stationCleaned.Clear();
		_stationList = null;
		_stationCleaned = null;
		Data = null;
		Object.Destroy(_gameObject);
	}
	
	public override void PrepareTutorials()
	{
		
	}
	
	public override void ProcessTutorials()
	{
		
	}
		
	public override void CheckStationCleaned(Station st)
	{
		if (_stationList == null)
		{
			return;
		}
		bool change = false;
		for (int i = 0; i < _stationList.Count; i++)
		{
			// Only the first uncleaned entry for st is updated. Its flag comes from the station's
			// _messy state, so a station that is still messy leaves change false and nothing else
			// happens.
			if (_stationList[i] == st && !_stationCleaned[i])
			{
				_stationCleaned[i] = !st._messy;
				change = _stationCleaned[i];
				break;
			}
		}
		if (change)
		{
			int count = 0;
			for (int i = 0; i < _stationCleaned.Count; i++)
			{
				if (_stationCleaned[i])
					count++;
			}
			Window window = UIManager.GetInstance().GetWindow(UI_Type.HUD);
			if (window != null)
			{
				((MainHud)window).SetSideQuestText(count + "/" + _stationCleaned.Count);
			}
			// With 3 tracked stations the HUD shows 1/3, 2/3, then 3/3, and only the last call
			// completes the quest.
			if (count == _stationCleaned.Count)
			{
				CompletedSideQuest();
			}
		}
	}
	
	public void CompletedSideQuest()
	{
		Notification notification = NotificationManager.GetInstance().GetNotification(NotificationType.SIDEQUEST_COLLECTION);
		if (notification != null)
		{
			notification.SetText(Language.Get(Data.GetData("text_end")));
			NotificationManager.GetInstance().ShowSideQuestNotification();
		}
		SetCompleted();
	}
			
}
