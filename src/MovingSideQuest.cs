/*
 * Side quest in which the player taps a moving creature a set number of times. Prepare runs after
 * SideQuest.Create and builds the creature from Data, the hit particles and the start
 * notification. Update launches a crossing each time a random 6 to 10 second timer runs out.
 * MouseDown counts hits and updates the HUD counter, and it completes the quest once the
 * configured count is reached.
 */
using UnityEngine;

public class MovingSideQuest : SideQuest
{
    private const int _TUTORIAL_ID = 31;

    private const float _MIN_DELAY = 6f;
    private const float _OFFSET_DELAY = 4f;

    private float _timer;
    private MovingCreature _creature;
    private GMParticles _hitParticles;
    private int _hitCounter;
    private bool _tutorialShown;
    private bool _tutorialOn;

    public override void Prepare()
    {
        _hitCounter = 0;
        _itemCount = Data.GetDataInt("count");

        string pre = "GMPrefabs/SideQuests/" + Data.GetData("moving_prefab");
        // Phone builds load a separate prefab whose path ends in _phone.
        if(AppManager.GetInstance().IsPhone())
        {
            pre += "_phone";
        }
        GameObject mov = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(pre));
        mov.name = "moving creature";
        mov.transform.parent = _gameObject.transform;
        mov.transform.localPosition = Vector3.zero;
        _creature = mov.AddComponent<MovingCreature>();
        _creature.SetupSpriter("sidequest_ani", "sidequest_ani", Data.GetDataInt("speed"));
        _creature.SetAnimation(Data.GetData("sprite"));

        _hitParticles = new GMParticles("star_blast");
        _hitParticles._gameObject.name = "Sidequest_particle";
        StartTimer();

        NotificationManager notificationManager = NotificationManager.GetInstance();
        notificationManager.AddToNotifications(NotificationType.SIDEQUEST_COLLECTION);
        Notification notification = notificationManager.GetNotification(NotificationType.SIDEQUEST_COLLECTION);
        if(notification!=null)
        {
            notification.SetText(Language.Get(Data.GetData("text_start")));
            notification.SetIcon(Data.GetData("icon"));
        }
    }

    public override void Destroy()
    {
        _creature.Destroy();
        _creature = null;
        Data = null;
        GameObject.Destroy(_gameObject);
    }

    public override void PrepareTutorials()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        int tutId = _TUTORIAL_ID;
        // The tutorial check runs only once per quest instance. Once _tutorialShown is true, set
        // either from the profile or by a successful trigger, later calls return at once.
        if(_tutorialShown == true)
            return;
        int isShown = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(tutId);
        _tutorialShown = (isShown == 1);
        if(_tutorialShown == true)
            return;
        _tutorialOn = tutorialManager.TriggerSidequestTutorial(tutId);
        // If the trigger fails, _tutorialShown stays false, so the next crossing tries again.
        _tutorialShown = _tutorialOn;
    }

    public override void ProcessTutorials()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        // Advances the tutorial only if this quest triggered it and it is still the current
        // tutorial. _tutorialOn is cleared either way, so this runs at most once per trigger.
        if(_tutorialOn == true)
        {
            _tutorialOn = false;
            if(tutorialManager.GetCurrentTutorialID() == _TUTORIAL_ID)
            {
                tutorialManager.IncrementNode();
            }
        }
    }

    public void StartTimer()
    {
        // Random delay of 6 to 10 seconds. For example, Random.value 0.5 gives 6 + 0.5 × 4 = 8.
        _timer = _MIN_DELAY + Random.value*_OFFSET_DELAY;
    }

	public override void Update()
	{
        if(IsCompleted() == true)
            return;
        _timer -= Time.deltaTime;
        if(_timer <= 0f)
        {
            StartTimer();
            // StartRandomMovement ignores the call while a crossing is still running, so the timer
            // can expire without launching a new one.
            _creature.StartRandomMovement();
            PrepareTutorials();
        }
	}

	public override bool MouseDown (float x, float y)
	{
		if(IsCompleted() == true)
            return false;
        // HitTest returns false while the creature is not crossing.
        if(_creature.HitTest(x, y))
        {
            _creature.StopMoving(true);
            _hitCounter++;
            Window hud = UIManager.GetInstance().GetWindow(UI_Type.HUD);
            if(hud!=null)
            {
                ((MainHud)hud).SetSideQuestText(_hitCounter+"/"+_itemCount);
            }
            AppManager.GetInstance().PlaySFX("arrow_helper", false);
            // Reaching _itemCount completes the quest. From then on, IsCompleted blocks further
            // Update and MouseDown handling.
            if(_hitCounter >= _itemCount)
            {
                CompletedSideQuest();
                AppManager.GetInstance().PlaySFX("acheivement", false);
            }
            // The star burst is placed at the tap point on the effects layer.
            Vector3 worldPos = ScreenUtils.ScreenToWorld(x, y);
            worldPos.z = -GlobalVariables.EFFECTS_LAYER;
            _hitParticles._gameObject.transform.position = worldPos;
            _hitParticles.Play();
            return true;
        }
        return false;
	}

    public void CompletedSideQuest()
    {
        Notification notification = NotificationManager.GetInstance().GetNotification(NotificationType.SIDEQUEST_COLLECTION);
        if(notification != null)
        {
            notification.SetText(Language.Get(Data.GetData("text_end")));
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
