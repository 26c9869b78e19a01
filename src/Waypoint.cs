/*
 * Represents one node of a waypoint graph: an integer ID, a screen position, a walkable flag and a
 * list of neighbouring IDs, plus an optional debug sprite and ID label. Edges are stored by ID in
 * each node's own list, so linking two nodes both ways takes a call on each.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoint 
{
    public Vector2 GetPosition() { return _position; }
    /// <summary>
    /// Adds an ID only once, so lists built this way hold no duplicates.
    /// </summary>
    public void AddAdjacent(int id) { if (!_adjacentList.Contains(id)) _adjacentList.Add(id); }
    public void RemoveAdjacent(int id) { if (_adjacentList.Contains(id)) _adjacentList.Remove(id); }
    public int GetID() { return _id; }
    public List<int> GetAdjacentList() { return _adjacentList; }

    public bool HasAdjacentPoints()
    {
        return _adjacentList.Count > 0;
    }

    public bool IsAdjacent(int id)
    {
        return _adjacentList.Contains(id);
    }

    public int _id;
    public Vector2 _position;
    public List<int> _adjacentList;
    public GMSprite _waypointSprite;
    public GMText _text;
    public bool _walkable;

    public Waypoint()
    {
        _id = 0;
        _walkable = true;
        // The default node has ID 0, is walkable and sits at screen (320, 740).
        _position.x = 320f;
        _position.y = 740f;
        _adjacentList = new List<int>();
        _waypointSprite = null;
    }

    public Waypoint(int id, Vector2 pt, List<int> adjacentPoints, bool walkable)
    {
        _id = id;
        _position = pt;
        // Stores the caller's list itself, so changes through either reference show in both.
        _adjacentList = adjacentPoints;
        _walkable = walkable;
        _waypointSprite = null;
    }

    public void SetPosition(float x, float y)
    {
        _position.x = x;
        _position.y = y;

        if (_waypointSprite != null)
        {
            // Moves the debug sprite too, with coordinates truncated to ints.
            _waypointSprite.SetPosition((int) _position.x, (int) _position.y, GlobalVariables.DEBUG_LAYER);
        }
    }

    public void SetWaypointSprite(GameObject parent)
    {
        // already has a sprite
        if (_waypointSprite != null)
            return;

        GameObject spriteObject = new GameObject();
        spriteObject.name = "wp_" + _id;
        _waypointSprite = spriteObject.AddComponent<GMSprite>();
        _waypointSprite.SetSpriteDetails("SpriteCollections/DebugAssets/DebugAssets", 0);

        _waypointSprite.SetPosition((int)_position.x, (int)_position.y, GlobalVariables.DEBUG_LAYER);

        if (parent != null)
        {
            _waypointSprite.SetParent(parent);
        }

        // Non-walkable waypoints are tinted magenta.
        if (!_walkable)
            _waypointSprite.SetColor(Color.magenta);
        
        // The ID label is created hidden as a child of the sprite, slightly offset and in front of
        // it.
        GameObject temp = (GameObject) Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMText"));
        _text = temp.GetComponent<GMText>();
        temp.transform.parent = _waypointSprite.gameObject.transform;
        _text.transform.localPosition = new Vector3(0.02f, 0, -0.1f);
        _text.SetText(_id.ToString());
        _text.SetVisible(false);
    }

    public GMSprite GetSprite()
    {
        return _waypointSprite;
    }

    /// <summary>
    /// Shifts only the stored position; the debug sprite stays where it was.
    /// </summary>
    public void AddOffset(float x, float y)
    {
        _position.x += x;
        _position.y += y;
    }

    /// <summary>
    /// Destroys the debug sprite and empties this node's own neighbour list.
    /// </summary>
    public void Destroy()
    {
        if (_waypointSprite != null)
            _waypointSprite.DestroySprite();

        _adjacentList.Clear();
    }
}
