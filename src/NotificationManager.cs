/*
 * Builds, positions and shows in-game notification popups, one per NotificationType, under a
 * single scene object created by Initialize. AddToNotifications instantiates each notification's
 * prefab under a node anchored to the upper or lower right of the screen, and the Show methods
 * fill in text or sprites and display them. Notifications that share a corner are coordinated
 * through _shown and a per-corner queue: CheckQueue defers a request while its corner is busy, and
 * OnNotificationEnded, the end callback of each notification, frees the corner and replays the
 * next queued request. Reset destroys the objects and nulls the collections, so Initialize or
 * AddToNotifications must run again before further use.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager
{
    #region PRIVATE_MEMBER_VARS
    /// <summary>
    /// Holds at most one Notification component per type; AddToNotifications and
    /// CreateAssistantUpdateNotification skip types already present, and the LEVEL entry is removed
    /// when it ends.
    /// </summary>
    Dictionary<NotificationType, Notification> _notificationList;
    /// <summary>
    /// Pending show requests per corner, filled by CheckQueue and drained one at a time by
    /// OnNotificationEnded; only the UPPER_RIGHT and LOWER_RIGHT keys exist, which are the only
    /// values GetPositionType returns.
    /// </summary>
    Dictionary<NotificationPositionType, Queue<NotificationType>> _queue;
    /// <summary>
    /// True while a queued-type notification is on screen in that corner; set by the assistant,
    /// assistant-part and side-quest Show methods and cleared in OnNotificationEnded.
    /// </summary>
    Dictionary<NotificationPositionType, bool> _shown;
    /// <summary>
    /// Root scene object that every notification hierarchy is parented under.
    /// </summary>
    GameObject _gameObject;
    #endregion

    private NotificationManager()
    {

    }

    #region INSTANCE
    static NotificationManager SINGLE_INSTANCE = null;

    /// <summary>
    /// Creates the single instance on the first call; the constructor is private, so this is the
    /// only way to obtain one.
    /// </summary>
    public static NotificationManager GetInstance()
    {
        if(SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new NotificationManager();
        }

        return SINGLE_INSTANCE;
    }
    #endregion

    #region PUBLIC_FUNCTIONS
    /// <summary>
    /// Each collection and the root object is created only when missing, so repeated calls reuse
    /// them; the final Clear still empties the dictionary on every call, without destroying the
    /// notification objects it referred to.
    /// </summary>
    public void Initialize()
    {
        if(_gameObject == null)
        {
            _gameObject = new GameObject();

            _gameObject.transform.position = Vector3.zero;
            _gameObject.name = "Notification Manager";
        }

        if(_notificationList == null)
        {
            _notificationList = new Dictionary<NotificationType, Notification>();
        }

        if(_queue == null)
        {
            _queue = new Dictionary<NotificationPositionType, Queue<NotificationType>>();
            _queue.Add(NotificationPositionType.UPPER_RIGHT, new Queue<NotificationType>());
            _queue.Add(NotificationPositionType.LOWER_RIGHT, new Queue<NotificationType>());
        }

        if(_shown == null)
        {
            _shown = new Dictionary<NotificationPositionType, bool>();
            _shown.Add(NotificationPositionType.UPPER_RIGHT, false);
            _shown.Add(NotificationPositionType.LOWER_RIGHT, false);
        }

        _notificationList.Clear();
    }

    /// <summary>
    /// Destroys each registered notification object and then the root, and drops all collections,
    /// so a later AddToNotifications runs a fresh Initialize and GetNotification returns null until
    /// then.
    /// </summary>
    public void Reset()
    {
        if(_notificationList != null)
        {
            foreach(NotificationType key in _notificationList.Keys)
            {
                Notification notification = _notificationList[key];
                if(notification != null)
                {
                    Object.Destroy(notification.gameObject);
                }
            }

            _notificationList.Clear();
        }
        if (_shown != null)
        {
            if (_shown.ContainsKey(NotificationPositionType.LOWER_RIGHT))
            {
                _shown[NotificationPositionType.LOWER_RIGHT] = false;
            }
            if (_shown.ContainsKey(NotificationPositionType.UPPER_RIGHT))
            {
                _shown[NotificationPositionType.UPPER_RIGHT] = false;
            }
        }

        if (_queue != null)
        {
            _queue.Clear();
        }

        _notificationList = null;

        _notificationList = null;
        _queue = null;
        _shown = null;
        if (_gameObject != null)
        {
            Object.Destroy(_gameObject);
        }
    }

    /// <summary>
    /// Registers the notifications a scene needs: FUNERARIA gets LEVEL and SCORE, WHACK_ZOMBIE and
    /// STONE_DEFENSE get only LEVEL, and any other scene gets none. A type not registered makes its
    /// Show method do nothing until AddToNotifications is called for it.
    /// </summary>
    public void CreateNotifications()
    {
        if (LevelManager.GetInstance()._currentScene == SceneType.FUNERARIA)
        {
            AddToNotifications(NotificationType.LEVEL);
            AddToNotifications(NotificationType.SCORE);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.WHACK_ZOMBIE)
        {
            AddToNotifications(NotificationType.LEVEL);
        }
        else if (LevelManager.GetInstance()._currentScene == SceneType.STONE_DEFENSE)
        {
            AddToNotifications(NotificationType.LEVEL);
        }
    }

    public void CreateAssistantUpdateNotification()
    {
        // Needs Initialize to have run, since it uses the dictionary and root object directly.
        // Unlike AddToNotifications, the prefab goes straight under the root with no anchored
        // positioning node, the component sits on the GMSprite's object inside the child named
        // "sprite", and the end callback is AssistantBodyNotificationEnd so the body part is
        // hidden before the usual end handling.
        if (!_notificationList.ContainsKey(NotificationType.ASSISTANT_PART))
        {
            // we're gonna manually create this notification, because it's different from the others
            UnityEngine.GameObject objectPrefab = PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/AssistantBodyNotification");
            UnityEngine.GameObject notificationObj = (GameObject)GameObject.Instantiate(objectPrefab);
            notificationObj.transform.parent = _gameObject.transform;
            Transform sprite = notificationObj.transform.FindChild("sprite");
            GMSprite gmSprite = sprite.GetComponent<GMSprite>();
            
            // add the notification component
            Notification notification = gmSprite.GetGameObject().AddComponent<Notification>();
            notification.SetAnimation("bodypartnotification");
            notification.SetType(NotificationType.ASSISTANT_PART);
            notification._endNotification = AssistantBodyNotificationEnd;

            _notificationList.Add(NotificationType.ASSISTANT_PART, notification);
        }
    }

    /// <summary>
    /// Returns null both before Initialize or after Reset and for unregistered types, which is why
    /// each Show method checks the result.
    /// </summary>
    public Notification GetNotification(NotificationType type)
    {
        if(_notificationList == null)
        {
            return null;
        }
        if (_notificationList.ContainsKey(type))
        {
            return _notificationList[type];
        }
        return null;
    }

    /// <summary>
    /// When the corner for this type is marked busy, the request is queued and true tells the
    /// caller to skip showing; otherwise it returns false without touching state and the caller
    /// marks the corner busy itself. The same type can be queued more than once.
    /// </summary>
    bool CheckQueue(NotificationType type)
    {
        NotificationPositionType positionType = GetPositionType(type);
        if(_shown[positionType])
        {
            Debug.Log("Enqueue'd " + type.ToString());
            _queue[positionType].Enqueue(type);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows immediately with no queue check. The title comes from the language key formed by
    /// appending "_T" to the ID, e.g. ID "ACH_1" looks up "ACH_1_T", wrapped to a width of 240.
    /// </summary>
    public void ShowAchievementNotification(string achievementID, string achievementFilename)
    {
        Notification notification = GetNotification(NotificationType.ACHIEVEMENT);
        if(notification != null)
        {
            notification.WrapText(Language.Get(achievementID + "_T"), 240f);
            notification.SetIcon(achievementFilename);
            notification.Show();
        }
    }

    public void ShowLevelNotification()
    {
        Notification notification = GetNotification(NotificationType.LEVEL);
        if(notification != null)
        {
            // The level index is zero-based, so index 0 replaces "(x)" in the localized text with
            // 1.
            int levelNumber = LevelManager.GetInstance()._levelIndex + 1;
            string level = Language.Get("LEVEL_NOTIFICATION");
            level = level.Replace("(x)", levelNumber.ToString());
            notification.SetText(level);
            notification.Show();
        }
    }

    public void ShowGoalNotification()
    {
        Notification notification = GetNotification(NotificationType.SCORE);
        if(notification != null)
        {
            notification.Show();
        }
    }

    /// <summary>
    /// Reuses the SCORE notification, swapping in the expert sprite before showing it.
    /// </summary>
    public void ShowExpertNotification()
    {
        Notification notification = GetNotification(NotificationType.SCORE);
        if(notification != null)
        {
            notification.SetSprite("goal_reached_expert");
            notification.Show();
        }
    }

    /// <summary>
    /// Marks the lower-right corner busy before showing, so other queued types wait for
    /// OnNotificationEnded. If the notification was never registered, nothing is queued or shown.
    /// </summary>
    public void ShowAssistantNofication()
    {
        Notification notification = GetNotification(NotificationType.ASSISTANT);
        if(notification != null)
        {
            if (!CheckQueue(NotificationType.ASSISTANT))
            {
                _shown[GetPositionType(NotificationType.ASSISTANT)] = true;
                notification.SetText(Language.Get("GET_ASSISTANT_PART"));
                notification.Show();
            }
        }
    }    

    /// <summary>
    /// Here the queue check comes before the null check, so a request can be queued even when the
    /// notification does not exist. Returns true only when the notification actually starts
    /// showing, false when it is queued or missing.
    /// </summary>
    public bool ShowAssistantUpdateNotification()
    {
        if (!CheckQueue(NotificationType.ASSISTANT_PART))
        {
            Notification notification = GetNotification(NotificationType.ASSISTANT_PART);
            if (notification == null)
            {
                return false;
            }
            _shown[GetPositionType(NotificationType.ASSISTANT_PART)] = true;
            notification.Show();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same pattern as the assistant notification; both use the lower-right corner and the same
    /// prefab.
    /// </summary>
    public void ShowSideQuestNotification()
    {
        Notification notification = GetNotification(NotificationType.SIDEQUEST_COLLECTION);
        if (notification != null)
        {
            if (!CheckQueue(NotificationType.SIDEQUEST_COLLECTION))
            {
                _shown[GetPositionType(NotificationType.SIDEQUEST_COLLECTION)] = true;
                notification.Show();
            }
        }
    }

    /// <summary>
    /// Runs Initialize when the dictionary or root is missing. Each notification gets its own node
    /// whose AutoUIPositioning anchors it right plus top or bottom according to GetPositionType,
    /// and the prefab instance is parented under that node. Prefab and animation names come from
    /// GetNotificationName and GetAnimationName, and OnNotificationEnded is wired as the end
    /// callback.
    /// </summary>
    public void AddToNotifications(NotificationType type)
    {
        if(_notificationList == null || _gameObject == null)
        {
            Initialize();
        }

        // Types already registered are ignored, so calling CreateNotifications again adds nothing
        // already present.
        if(_notificationList.ContainsKey(type))
        {
            return;
        }

        GameObject notificationNode = new GameObject();
        notificationNode.transform.position = Vector3.zero;
        notificationNode.transform.parent = _gameObject.transform;
        AutoUIPositioning notificationPositioning = notificationNode.AddComponent<AutoUIPositioning>();

        NotificationPositionType ntype = GetPositionType(type);
        if (ntype == NotificationPositionType.UPPER_RIGHT)
        {
            notificationPositioning.ApplyAdjustment(UIAdjustType.RIGHT);
            notificationPositioning.ApplyAdjustment(UIAdjustType.TOP);
        }
        else if (ntype == NotificationPositionType.LOWER_RIGHT)
        {
            notificationPositioning.ApplyAdjustment(UIAdjustType.RIGHT);
            notificationPositioning.ApplyAdjustment(UIAdjustType.BOTTOM);
        }

        string notificationName = GetNotificationName(type);
        GameObject objectPrefab = PrefabManager.GetInstance().GetPrefab("GMPrefabs/UI/" + notificationName);
        GameObject notificationObj = (GameObject)GameObject.Instantiate(objectPrefab);
        notificationObj.transform.parent = notificationNode.transform;

        // add the notification component
        Notification notification = notificationObj.AddComponent<Notification>();

        string animationName = GetAnimationName(type);
        notification.SetAnimation(animationName);
        notification.SetType(type);
        notification._endNotification = OnNotificationEnded;

        _notificationList.Add(type, notification);
    }

    /// <summary>
    /// The type argument is not used; the end handling always runs for ASSISTANT_PART.
    /// </summary>
    public void AssistantBodyNotificationEnd(NotificationType type)
    {
        AssistantManager.GetInstance().SetBodyPartVisible(false);
        OnNotificationEnded(NotificationType.ASSISTANT_PART);
    }

    /// <summary>
    /// Frees the corner, then replays at most one queued request by calling its Show method, which
    /// now finds the corner free, shows and marks it busy again. If the replayed type's
    /// notification is missing, the corner stays free and the rest of the queue waits for the next
    /// end event. Queued types other than the three handled cases are dequeued and dropped.
    /// </summary>
    public void OnNotificationEnded(NotificationType type)
    {
        NotificationPositionType position = GetPositionType(type);
        _shown[position] = false;
        if(_queue[position].Count > 0)
        {
            switch(_queue[position].Dequeue())
            {
                case NotificationType.ASSISTANT:
                    Debug.Log("Dequeue'd ASSISTANT");
                    ShowAssistantNofication();
                    break;
                case NotificationType.ASSISTANT_PART:
                    Debug.Log("Dequeue'd ASSISTANT_PART");
                    ShowAssistantUpdateNotification();
                    break;
                case NotificationType.SIDEQUEST_COLLECTION:
                    Debug.Log("Dequeue'd SIDEQUEST_COLLECTION");
                    ShowSideQuestNotification();
                    break;
                default:
                    break;
            }
        }

        // The level notification is destroyed after one showing and its dictionary entry removed,
        // so a later AddToNotifications creates it again.
        if (type == NotificationType.LEVEL)
        {
            Notification notification = GetNotification(type);
            if (notification != null)
            {
                notification.Destroy();
                Object.Destroy(notification.gameObject);
                _notificationList.Remove(type);
                notification = null;
            }
        }
    }

    #endregion

    #region PRIVATE_FUNCTIONS

    /// <summary>
    /// Maps a type to its prefab name under GMPrefabs/UI; ASSISTANT and SIDEQUEST_COLLECTION share
    /// one prefab.
    /// </summary>
    string GetNotificationName(NotificationType type)
    {
        if(type == NotificationType.SCORE)
        {
            return "NotificationScore";
        }
        else if(type == NotificationType.LEVEL)
        {
            return "NotificationLevel";
        }
        else if(type == NotificationType.ACHIEVEMENT)
        {
            return "NotificationAchievement";
        }
        else if(type == NotificationType.ASSISTANT || type == NotificationType.SIDEQUEST_COLLECTION)
        {
            return "NotificationAssistant";
        }
        else if (type == NotificationType.ASSISTANT_PART)
        {
            return "AssistantBodyNotification";
        }

        return string.Empty;
    }

    /// <summary>
    /// ASSISTANT and SIDEQUEST_COLLECTION, like any other unlisted type, fall back to the basic
    /// animation.
    /// </summary>
    string GetAnimationName(NotificationType type)
    {
        if(type == NotificationType.SCORE)
        {
            return "scorenotification";
        }
        else if(type == NotificationType.LEVEL)
        {
            return "levelnotification";
        }
        else if(type == NotificationType.ACHIEVEMENT)
        {
            return "achievementnotification";
        }
        else if (type == NotificationType.ASSISTANT_PART)
        {
            return "bodypartnotification";
        }

        return "basicnotification";
    }

    /// <summary>
    /// ACHIEVEMENT, LEVEL and SCORE go upper right and every other type goes lower right, which is
    /// the only corner whose notifications pass through the queue.
    /// </summary>
    NotificationPositionType GetPositionType(NotificationType type)
    {
        if(type == NotificationType.ACHIEVEMENT || type == NotificationType.LEVEL || type == NotificationType.SCORE)
        {
            return NotificationPositionType.UPPER_RIGHT;
        }
        return NotificationPositionType.LOWER_RIGHT;
    }
    #endregion
}
