/*
 * Wraps a labelled marker made from the SpecialWaypoint prefab and parented to the given object,
 * keeping the object's name equal to its label. It carries an ID, a held flag and a type, and sets
 * the marker's position, scale and visibility.
 */
using UnityEngine;

public class SpecialWaypoint
{
    public int _ID;
    public GMText _text;
    public GameObject _gameObject;
    public bool _held;
    public SpecialWaypointType _type;

    public SpecialWaypoint(GameObject parent)
    {
        _held = false;
        // Starts with ID -1 and not held.
        _ID = -1;

        _gameObject = (GameObject) Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/SpecialWaypoint"));
        _text = _gameObject.GetComponentInChildren<GMText>();
        _text.SetText("new waypoint");
        _gameObject.name = _text.text;
        
        _gameObject.transform.parent = parent.transform;
        
    }

    public void SetText(string s)
    {
        if (_text != null)
        {
            _text.SetText(s);
            _gameObject.name = s;
        }

    }

    public void SetPosition(Vector3 pos)
    {
        _gameObject.transform.localPosition = pos;
    }

    public void SetPosition(Vector2 pos)
    {
        Vector3 pos2 = ScreenUtils.ScreenToWorld(pos);
        // Screen positions become world space at the negated debug layer depth.
        pos2.z = -1f * GlobalVariables.DEBUG_LAYER;
        
        SetPosition(pos2);
    }

    public void Hide()
    {
        if (_gameObject != null)
        {
            _gameObject.SetActive(false);
        }
        else
        {
            // A missing object is only logged, using the label text.
            Debug.LogError("NULL game object " + _text.text);
        }
    }

    public void Show()
    {
        if (_gameObject != null)
        {
            _gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("NULL game object " + _text.text);
        }
    }
    
    public void SetScale(float f)
    {
        Vector3 temp = new Vector3(f, f, f);
        _gameObject.transform.localScale = temp;
    }
}
