/*
 * Side quest in which a set of stations is broken and must be repaired. Prepare reads station ids
 * from Data and breaks each vacant one with SetDestroyed for repair_time seconds. It records each
 * broken station with a repaired flag. Each CheckRepairedStation call updates those flags and the
 * HUD counter, and it completes the quest once every recorded station is repaired.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepairSideQuest : SideQuest
{
    private const int _TUTORIAL_ID = 34;

    private List<Station> _stationList;
    private List<bool> _stationRepaired;
    private bool _tutorialShown;
	private bool _tutorialOn;
    private int _stationIndex = -1;

    public override void Prepare()
    {
        int amount = Data.GetDataInt("repair_count");
        List<int> stationIds = new List<int>();
        _stationList = new List<Station>();
        _stationRepaired = new List<bool>();
        float seconds = Data.GetDataInt("repair_time");
        // The keys run from station1 to stationN, where N = repair_count. Each must hold an
        // integer, or int.Parse throws.
        for(int i=1; i<=amount; i++)
        {
            int stationId = int.Parse(Data.GetData("station" + i.ToString()));
            stationIds.Add(stationId);
        }

        for(int i=0; i<stationIds.Count; i++)
        {
            int id = stationIds[i];
            Station station = StationManager.GetInstance().GetVacantStation(id);
            // Stations that GetVacantStation does not return are left out of both lists, so the
            // quest may track fewer stations than repair_count.
            if(station != null)
            {
                station.SetDestroyed(seconds);
                _stationList.Add(station);
                _stationRepaired.Add(false);
                // _stationIndex keeps the index of the first broken station, which is used as the
                // tutorial target.
                if(_stationIndex < 0)
                {
                    _stationIndex = station._index;
                }
            }
        }

        NotificationManager notificationManager = NotificationManager.GetInstance();
        notificationManager.AddToNotifications(NotificationType.SIDEQUEST_COLLECTION);
        Notification notification = notificationManager.GetNotification(NotificationType.SIDEQUEST_COLLECTION);
        if(notification != null)
        {
            notification.SetText(Language.Get(Data.GetData("text_start")));
            notification.SetIcon(Data.GetData("icon"));
        }

        // _itemCount is the configured count. Completion and the HUD use the number of stations
        // actually broken instead.
        _itemCount = Data.GetDataInt("repair_count");

        Debug.Log("Repair sidequest");
    }

    public override void Destroy()
    {
        if(_stationList != null)
        {
            _stationList.Clear();
        }
        if(_stationRepaired != null)
        {
            _stationRepaired.Clear();
        }
        _stationList = null;
        _stationRepaired = null;
        Data = null;
        GameObject.Destroy(_gameObject);
    }

    public override void PrepareTutorials()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        int tutId = _TUTORIAL_ID;
        if(_tutorialShown == true)
            return;
        int isShown = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(tutId);
        _tutorialShown = (isShown == 1);
        if(_tutorialShown == true)
            return;
        _tutorialOn = tutorialManager.TriggerSidequestTutorial(tutId);
        _tutorialShown = _tutorialOn;
        if(_tutorialOn == true)
        {
            // The tutorial points at the first broken station, looked up again by its index.
            Station station = StationManager.GetInstance().GetStationByIndex(_stationIndex);
            if(station != null)
            {
                tutorialManager.SetTarget(station._gameObject);
            }
        }
    }

    public override void ProcessTutorials()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        if(_tutorialOn == true)
        {
            _tutorialOn = false;
            if(tutorialManager.GetCurrentTutorialID() == _TUTORIAL_ID)
            {
                tutorialManager.IncrementNode();
            }
        }
    }

    public override void CheckRepairedStation(Station st)
    {
        // After Destroy the lists are null, so reports are ignored.
        if(_stationList==null)
        {
            return;
        }
        bool check = false;
        for(int i=0; i<_stationList.Count; i++)
        {
            Station station = _stationList[i];
            // Only the first not-yet-repaired entry matching st is considered. Its flag becomes
            // true only if the station is no longer destroyed.
            if(station == st && _stationRepaired[i]==false)
            {
                _stationRepaired[i] = !st._destroyed;
                check = _stationRepaired[i];
                break;
            }
        }
        int amount = 0;
        // Counting and HUD updates happen only when this call has just marked a station repaired,
        // so repeated reports for the same station change nothing.
        if(check == true)
        {
            for(int i=0; i<_stationRepaired.Count; i++)
            {
                if(_stationRepaired[i]==true)
                {
                    amount++;
                }
            }
            Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
            if(hud!=null)
            {
                ((MainHud)hud).SetSideQuestText(amount+"/"+_stationRepaired.Count);
            }
            // Example: with 3 tracked stations and 2 repaired, the HUD shows 2/3. The third repair
            // shows 3/3 and completes the quest.
            if(amount == _stationRepaired.Count)
            {
                CompletedSideQuest();
            }
        }
    }

    public void CompletedSideQuest()
    {
        Notification notification = NotificationManager.GetInstance().GetNotification(NotificationType.SIDEQUEST_COLLECTION);
        if(notification != null)
        {
            // Unlike the moving quest, the end text here is wrapped at a width of 300.
            notification.WrapText(Language.Get(Data.GetData("text_end")), 300f);
            NotificationManager.GetInstance().ShowSideQuestNotification();
        }
        SetCompleted();
        Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
        if(hud!=null)
        {
            ((MainHud)hud).SetCloseWindow(3f);
        }
    }
}
