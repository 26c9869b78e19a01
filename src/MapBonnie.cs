/*
 * Moves a marker in a straight line between two map positions, over a time set by the distance.
 * Its child sprite bobs vertically and an effect animation loops while it moves. On arrival it
 * hides itself and raises _arriveOnTownEvent. Callers set the route with SetRoutes, may choose the
 * effect with SetTargetTown, and then call StartTravel; Update does nothing until StartTravel sets
 * _play.
 */
using UnityEngine;

public class MapBonnie : MonoBehaviour
{

    const float _SPEED = 0.2f;//increasing this will make them travel faster
    const float _BOBBLE_CYCLETIME = 0.85f;
    Vector3 _end;
    Vector3 _start;
    Cycler _cycler;
    bool _play;
    GMSprite _sprite;
    float _timer;
    float _ratio;
    float _travelTime = 1.0f;
    SpriterAnimatedSprite _spriterAnimation;

    void Awake()
    {
        _sprite = gameObject.transform.GetComponentInChildren<GMSprite>();
        
        _cycler = _sprite.GetGameObject().AddComponent<Cycler>();
        _cycler.SetSpeed(_BOBBLE_CYCLETIME);
        _cycler.SetValues(0.01f, 0, 0.03f, 0);
        _spriterAnimation = new SpriterAnimatedSprite("map_vfx");
        _spriterAnimation._gameObject.transform.parent = gameObject.transform;
        _spriterAnimation._gameObject.transform.localPosition = new Vector3(-0.05f, -0.075f, 0);
        _spriterAnimation.Play(animName, true);
        _play = false;
        SetVisible(false);
    }

    string animName = "dot_ripple";
    void Update()
    {

        if (!_play)
            return;

        _spriterAnimation.Update();


        float yDelta = _cycler.GetValue();
        Vector3 pos = _sprite.GetGameObject().transform.localPosition;
        pos.y = yDelta;
        _sprite.GetGameObject().transform.localPosition = pos;

        _timer += Time.deltaTime;
        // At zero distance _travelTime is 0, so the first frame's ratio is infinite and the marker
        // arrives at once.
        _ratio = _timer / _travelTime;
        if (_ratio >= 1.0f)
        {
            Stop();
            // Stop hides the object, but the rest of this frame still runs; clamping puts it
            // exactly on _end rather than past it.
            _ratio = 1.0f;
        }
        Vector3 moveTo = Vector3.Lerp(_start, _end, _ratio);
        gameObject.transform.localPosition = moveTo;
    }

    public delegate void ArrivedEvent();
    public ArrivedEvent _arriveOnTownEvent;

    public void SetRoutes(Vector3 startPosition, Vector3 targetPosition)
    {
        _start = startPosition;
        _end = targetPosition;
        
        _start.z = -3.0f;
        _end.z = -3.0f;
        gameObject.transform.localPosition = _start;
    }

    public void StartTravel()
    {
        //determine speed based on distance
        float dist = Vector3.Distance(_start, _end);
        // At 0.2 world units per second, a route 1.0 unit long takes 5 seconds.
        _travelTime = dist / _SPEED;
      
        _timer = 0;
        _ratio = 0;
        _cycler.StartCycle();
        _spriterAnimation.ForcePlay(animName, true);
        _play = true;
        SetVisible(true);
    }

    public void Stop()
    {
        _play = false;
        SetVisible(false);
        _cycler.Stop();
        if (_arriveOnTownEvent != null)
        {
            _arriveOnTownEvent.Invoke();
        }
    }

    /// <summary>
    /// Only changes the name; it takes effect when StartTravel force-plays it.
    /// </summary>
    public void SetTargetTown(int townID)
    {
        if (townID == 2 || townID == 3)
        {
            animName = "dot_ripple";
        }
        else
        {
            animName = "dot_smoke";
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }


}//end class
