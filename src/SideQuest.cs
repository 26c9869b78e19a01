/*
 * Base class for side quests. Create stores the SideQuestData and places the quest's GameObject
 * under a parent, and subclasses build their content in Prepare. The virtual input and station
 * hooks do nothing or return false or null by default. Completion is a one-way flag, and only the
 * first SetCompleted fires _finishedSideQuestEvent.
 */
using UnityEngine;

public abstract class SideQuest
{
    public GameObject _gameObject;
    public FinishedSidequestEvent _finishedSideQuestEvent;
    public int _itemCount;

    private SideQuestData _data;
    private bool _completed;

    public SideQuestData Data
    {
        get{ return _data; }
        set{ _data = value; }
    }

    public virtual void Create(SideQuestData data, GameObject parent)
    {
        Data = data;
        // An existing _gameObject is reused and renamed after the data type.
        if(_gameObject == null)
        {
            _gameObject = new GameObject();
        }
        _gameObject.name = Data._type.ToString();
        _gameObject.transform.parent = parent.transform;
        _gameObject.transform.localPosition = Vector3.zero;
    }
    
    public abstract void Prepare();

    public abstract void Destroy();

    public virtual bool MouseDown(float x, float y)
    {
        return false;
    }

    public virtual bool MouseUp(float x, float y)
    {
        return false;
    }

    public virtual void MouseMove(float x, float y){}

    public virtual void CheckStationCleaned(Station st) {}

    public virtual void CheckRepairedStation(Station st) {}

    public virtual GameObject GetVIPObject(){ return null; }

    public virtual bool HitVip() { return false; }

    public abstract void PrepareTutorials();

    public abstract void ProcessTutorials();

    public virtual void Update(){}

    public virtual bool IsCompleted()
    {
        return _completed;
    }

    public virtual void SetCompleted()
    {
        // The event fires only on the change to completed, and only if a listener is set at that
        // moment.
        if(_finishedSideQuestEvent!=null && _completed==false)
        {
            _finishedSideQuestEvent();
        }
        _completed = true;
    }

    public delegate void FinishedSidequestEvent();
}
