/*
 * Holds one level's waypoint graph and its special points, loaded from a level XML resource and
 * written back by SaveLevel. Load picks the normal or phone folder, resets state, then reads the
 * Level element's children by position: waypoints, special waypoints, stations, and optional
 * platforms. Stations and platforms are handed to StationManager and Map rather than kept here.
 * Reading the special waypoints fills missing edge limits from waypoint positions and builds the
 * drag rectangle, so it needs the waypoints loaded first. SaveLevel writes the same children in
 * the same order, which keeps Load's positional reads valid, and GetInstance gives one shared
 * instance.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;


public class LevelWaypointData
{
    /// <summary>
    /// Waypoints keyed by their own _id; AddWaypoint keeps the key equal to the waypoint's id and
    /// replaces an existing entry that has the same id.
    /// </summary>
    public Dictionary<int, Waypoint> _wayPointDatabase;
    /// <summary>
    /// Platform screen positions keyed by station id, filled by LoadPlatforms only for platforms
    /// StationManager accepted; a repeated station id makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, Vector2> _platformPositions;
    public int _id = -1;
    /// <summary>
    /// Id the data was last loaded under; SaveLevel compares it with _id to detect that the level
    /// is being saved under a different id.
    /// </summary>
    public int _lastLoadedID = 0;
    public int _townID;

    /// <summary>
    /// Special waypoint ids, -1 meaning none; each position getter below falls back to a fixed
    /// value when its id is not a key in _wayPointDatabase.
    /// </summary>
    public int _exitID = -1;
    public int _entranceID = -1;
    public int _doorOutID = -1;
    public int _doorInID = -1;
    public int _mainCharID = -1;
    public int _assistantID = -1;
    public int _assistantUpgrade = -1;
    //for hiding out building
    public int _topLimit = -1;
    /// <summary>
    /// These four limits, with _topLimit above, hold waypoint ids rather than coordinates;
    /// SetDragLimitRectangle reads the y of the top and bottom waypoints and the x of the left and
    /// right ones.
    /// </summary>
    public int _bottomLimit = -1;
    public int _leftLimit = -1;
    public int _rightLimit = -1;

    /// <summary>
    /// Highest waypoint id seen, taken from the lastID attribute and raised by AddWaypoint;
    /// IsLoaded reads -1 here as nothing loaded.
    /// </summary>
    public int _lastWaypointID;
    public string _description;

    /// <summary>
    /// Built by SetDragLimitRectangle; its x and y are the minimum corner, since the top limit is
    /// the waypoint with the largest y.
    /// </summary>
    public Rect _dragLimits;
    public bool _phoneData;

    public LevelWaypointData()
    {
        _wayPointDatabase = new Dictionary<int, Waypoint>();        
        _platformPositions = new Dictionary<int, Vector2>();
        _id = 0;
        _lastLoadedID = 0;
        // -1 makes IsLoaded false until a Load gets past its empty-file check; Reset then sets 0
        // and LoadWaypoints replaces it.
        _lastWaypointID = -1;
        _description = "waypoint description";
        _phoneData = false;
    }

    //singleton -----------------------------------
    static LevelWaypointData SINGLE_INSTANCE = null;
    /// <summary>
    /// Creates the shared instance on the first call and returns that same object afterwards, so
    /// its state persists across level loads.
    /// </summary>
    public static LevelWaypointData GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new LevelWaypointData();
        }
        return SINGLE_INSTANCE;
    }

    public bool IsLoaded()
    {
        return _lastWaypointID != -1;
    }

    public void Load(int id, bool phone)
    {
        // Both ids change before the file is checked, so an empty file leaves them on the new id
        // while the previous waypoints stay in place.
        _id = id;
        _lastLoadedID = id;

        if (_wayPointDatabase == null)
        {
            _wayPointDatabase = new Dictionary<int, Waypoint>();
        }

        // Resource path without extension; SaveLevel writes the matching file under
        // Assets/Game/Resources with .xml appended.
        string fileName = "Data/LevelWaypointData/level_" + id;
        if (phone == true)
        {
            fileName = "Data/LevelWaypointData_phone/level_" + id;
        }
        Debug.Log("LOADING: " + fileName);
        
        XmlNodeList masterNodeList = XMLReaderUtils.GetMainNodesUtf8Xml(fileName, "Level");
        if (masterNodeList.Count == 0)
        {
            Debug.Log("Loading of file " + id + " was cancelled, no nodes seen.");
            return;
        }

        // Reset runs only once the file has nodes, clearing waypoints, platform positions, limits
        // and assistant ids before the reads below.
        Reset();
        _townID = int.Parse(masterNodeList[0].Attributes.GetNamedItem("townID").Value);
        // Children are read by index in the order SaveLevel writes them; LoadSpecialWaypoints must
        // come after LoadWaypoints because its limit and drag-rectangle steps look waypoints up.
        LoadWaypoints(masterNodeList[0].ChildNodes[0]);
        LoadSpecialWaypoints(masterNodeList[0].ChildNodes[1]);
        LoadStations(masterNodeList[0].ChildNodes[2]);
        
        // Platforms are the fourth child and are read only when present; SaveStations writes that
        // element only when StationManager has a platform map.
        if (masterNodeList[0].ChildNodes.Count > 3)
        {
            LoadPlatforms(masterNodeList[0].ChildNodes[3]);
        }
    }

    private void LoadWaypoints(XmlNode wayPointDataNode)
    {
        // lastID comes from the file, but AddWaypoint below still raises it to the largest id
        // actually read.
        _lastWaypointID = int.Parse(wayPointDataNode.Attributes.GetNamedItem("lastID").Value);

        for (int i = 0; i < wayPointDataNode.ChildNodes.Count; i++)
        {
            XmlNode wptDataNode = wayPointDataNode.ChildNodes[i];
            int id = int.Parse(wptDataNode.Attributes.GetNamedItem("id").Value);
            // File coordinates are multiplied by the global scale factors on load, while
            // SaveWaypoints writes _position as stored.
            float xpos = (float.Parse(wptDataNode.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture)) * GlobalVariables.SCALE_X;
            float ypos = (float.Parse(wptDataNode.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture)) * GlobalVariables.SCALE_Y;
            bool walkable = bool.Parse(wptDataNode.Attributes.GetNamedItem("walk").Value);

            List<int> adjacentList = new List<int>();
            // Each child element holds one adjacent waypoint id; order and duplicates are kept as
            // in the file.
            for (int j = 0; j < wptDataNode.ChildNodes.Count; j++)
            {
                adjacentList.Add(int.Parse(wptDataNode.ChildNodes[j].Attributes.GetNamedItem("id").Value));
            }
            // The clamp applies after scaling, so a file x of 1100 at scale 1 loads as 1024; y has
            // no clamp.
            if (xpos > 1024f)
            {
                xpos = 1024f;
            }

            Waypoint wpt = new Waypoint(id, new Vector2(xpos, ypos), adjacentList, walkable);
            AddWaypoint(wpt);
        }
    }

    private void LoadSpecialWaypoints(XmlNode specialWptDataNode)
    {        
        // These five attributes are read without a check; if one is missing, GetNamedItem returns
        // null and the Value access throws.
        _exitID = int.Parse(specialWptDataNode.Attributes.GetNamedItem("exit").Value);
        _entranceID = int.Parse(specialWptDataNode.Attributes.GetNamedItem("entrance").Value);
        _doorInID = int.Parse(specialWptDataNode.Attributes.GetNamedItem("doorin").Value);
        _doorOutID = int.Parse(specialWptDataNode.Attributes.GetNamedItem("doorout").Value);
        _mainCharID = int.Parse(specialWptDataNode.Attributes.GetNamedItem("mainChar").Value);
        // The optional attributes keep their default value when absent. The limits and assistant
        // IDs are -1 after Reset.
        if (specialWptDataNode.Attributes.GetNamedItem("assistant") != null)
        {
            _assistantID = int.Parse(specialWptDataNode.Attributes.GetNamedItem("assistant").Value);            
        }
        if (specialWptDataNode.Attributes.GetNamedItem("assistantUpgrade") != null)
        {
            _assistantUpgrade = int.Parse(specialWptDataNode.Attributes.GetNamedItem("assistantUpgrade").Value);
        }
        if (specialWptDataNode.Attributes.GetNamedItem("top") != null)
        {
            _topLimit = int.Parse(specialWptDataNode.Attributes.GetNamedItem("top").Value);
        }
        if (specialWptDataNode.Attributes.GetNamedItem("bottom") != null)
        {
            _bottomLimit = int.Parse(specialWptDataNode.Attributes.GetNamedItem("bottom").Value);
        }
        if (specialWptDataNode.Attributes.GetNamedItem("left") != null)
        {
            _leftLimit = int.Parse(specialWptDataNode.Attributes.GetNamedItem("left").Value);
        }
        if (specialWptDataNode.Attributes.GetNamedItem("right") != null)
        {
            _rightLimit = int.Parse(specialWptDataNode.Attributes.GetNamedItem("right").Value);
        }

        // Fills any limit still -1 from the loaded waypoint positions before the drag rectangle is
        // built from them.
        SetWaypointLimits();

        //load stuff from other files
        WaypointFile file = LevelDataManager.GetInstance().GetWaypointFile(_id);

        if (file._description != null)
        {
            _description = file._description;
        }
        SetDragLimitRectangle();
    }

    public void SetDragLimitRectangle()
    {
        // Each bound starts at the screen edge and is replaced by the matching limit waypoint's
        // coordinate when that id exists; e.g. left x 100, right x 900, bottom y 50 and top y 700
        // give Rect(100, 50, 800, 650).
        float maxHeight = GlobalVariables.SCREENHEIGHT;
        Waypoint waypoint;
        waypoint = GetWaypoint(_topLimit);
        if (waypoint != null)
        {
            maxHeight = waypoint.GetPosition().y;
        }
        float minHeight = 0;
        waypoint = GetWaypoint(_bottomLimit);
        if (waypoint != null)
        {
            minHeight = waypoint.GetPosition().y;
        }
        float maxWidth = GlobalVariables.SCREENWIDTH;
        waypoint = GetWaypoint(_rightLimit);
        if (waypoint != null)
        {
            maxWidth = waypoint.GetPosition().x;
        }
        float minWidth = 0;
        waypoint = GetWaypoint(_leftLimit);
        if (waypoint != null)
        {
            minWidth = waypoint.GetPosition().x;
        }

        _dragLimits = new Rect(minWidth, minHeight, maxWidth - minWidth, maxHeight - minHeight);
    }

    /// <summary>
    /// Bounds are inclusive, so a point exactly on an edge counts as inside.
    /// </summary>
    public bool IsWithinDragLimits(float x, float y)
    {
        if (x < _dragLimits.xMin || x > _dragLimits.xMax)
        {
            return false;
        }

        if (y < _dragLimits.yMin || y > _dragLimits.yMax)
        {
            return false;
        }        

        return true;
    }

    /// <summary>
    /// An axis changes only when it is out of range, and the side is chosen by which half of the
    /// screen the coordinate lies in, not by which bound it crossed; with x limits 100 to 900 on a
    /// 1024-wide screen, x 950 becomes 899 and x 50 becomes 101.
    /// </summary>
    public Vector2 GetClosestDragPoint(float x, float y)
    {
        Vector2 closestPoint = new Vector2(x, y);
        if (x < _dragLimits.xMin || x > _dragLimits.xMax)
        {
            if (x > GlobalVariables.SCREENWIDTH / 2)
            {
                closestPoint.x = _dragLimits.xMax - 1;
            }
            else
            {
                closestPoint.x = _dragLimits.xMin + 1;
            }
        }

        if (y < _dragLimits.yMin || y > _dragLimits.yMax)
        {
            if (y > GlobalVariables.SCREENHEIGHT / 2)
            {
                closestPoint.y = _dragLimits.yMax - 1;
            }
            else
            {
                closestPoint.y = _dragLimits.yMin + 1;
            }
        }

        return closestPoint;
    }

    /// <summary>
    /// Works like GetClosestDragPoint with a chosen inset, except that the top edge uses 1.5 times
    /// the offset; offset 10 moves a point above yMax to yMax - 15 and one below yMin to yMin + 10.
    /// </summary>
    public Vector2 GetClosestDragPointWithOffset(float x, float y, float offset = 1.0f)
    {
        Vector2 closestPoint = new Vector2(x, y);
        if (x < _dragLimits.xMin || x > _dragLimits.xMax)
        {
            if (x > GlobalVariables.SCREENWIDTH / 2)
            {
                closestPoint.x = _dragLimits.xMax - offset;
            }
            else
            {
                closestPoint.x = _dragLimits.xMin + offset;
            }
        }

        if (y < _dragLimits.yMin || y > _dragLimits.yMax)
        {
            if (y > GlobalVariables.SCREENHEIGHT / 2)
            {
                closestPoint.y = _dragLimits.yMax - offset*1.5f;
            }
            else
            {
                closestPoint.y = _dragLimits.yMin + offset;
            }
        }
        return closestPoint;
    }

    public void LoadStations(XmlNode stationDataNode)
    {
        StationManager sMan = StationManager.GetInstance();
        // Gets one entry for each station whose id is 1, and is passed to Map even when empty.
        List<Vector2> stretcherPoints = new List<Vector2>();

        for (int i = 0; i < stationDataNode.ChildNodes.Count; i++)
        {
            XmlNode stationNode = stationDataNode.ChildNodes[i];
            int id = int.Parse(stationNode.Attributes.GetNamedItem("stationID").Value);
            Station curStation = new Station(id);
            curStation.SetStationNumber(int.Parse(stationNode.Attributes.GetNamedItem("stationNumber").Value));
            // Positions are scaled, then truncated to whole units, and the truncated value becomes
            // both the live position and _originalPosition.
            int x = (int)((float.Parse(stationNode.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture)) * GlobalVariables.SCALE_X);
            int y = (int)((float.Parse(stationNode.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture)) * GlobalVariables.SCALE_Y);
            // minLevel is optional; without it the station keeps the _minimumLevel it was created
            // with.
            if (stationNode.Attributes.GetNamedItem("minLevel") != null)
            {
                curStation._minimumLevel = int.Parse(stationNode.Attributes.GetNamedItem("minLevel").Value);
            }
            curStation.SetPosition((float)x, (float)y);

            curStation._originalPosition = new Vector2(x, y);

            for (int j = 0; j < stationNode.ChildNodes.Count; j++)
            {
                string name = stationNode.ChildNodes[j].Attributes.GetNamedItem("name").Value;
                int waypointID = int.Parse(stationNode.ChildNodes[j].Attributes.GetNamedItem("id").Value);
                // Names map to waypoint ids; a repeated name within one station makes
                // Dictionary.Add throw.
                curStation._waypoints.Add(name, waypointID);
            }

            sMan.AddStation(curStation);

            if (id == 1) //TEMP MEASURE, LOCKED IN STATION AS ID NUMBER 1
            {
                // The stretcher point sits below the station by the zombie's y offset, converted
                // from world to screen distance.
                stretcherPoints.Add(new Vector2(x, y - ScreenUtils.WorldDistanceToScreen(curStation._zombiePosition.y)));
            }
        }

        Map.GetInstance().SetStretcherPoints(stretcherPoints);

    }

    public void LoadPlatforms(XmlNode platformDataNode)
    {
        StationManager sMan = StationManager.GetInstance();

        for (int i = 0; i < platformDataNode.ChildNodes.Count; i++)
        {
            XmlNode platformNode = platformDataNode.ChildNodes[i];
            int stationID = int.Parse(platformNode.Attributes.GetNamedItem("stationID").Value);
            int x = (int)((float.Parse(platformNode.Attributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture)) * GlobalVariables.SCALE_X);
            int y = (int)((float.Parse(platformNode.Attributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture)) * GlobalVariables.SCALE_Y);

            // AddPlatform may return null, and then the platform is neither positioned nor
            // recorded in _platformPositions.
            AssistantPlatform platformController = sMan.AddPlatform(stationID);
            if (platformController != null)
            {
                platformController.SetPosition(x, y);
                _platformPositions.Add(stationID, new Vector2((float)x, (float)y));
            }
        }
    }

    public void SaveLevel(bool usePhone)
    {
        //clean up leftovers in case a waypoint was deleted
        CheckSpecialWaypoint();
       
        WaypointFile newFile = new WaypointFile();
        newFile._ID = _id;
        newFile._description = _description;
        Debug.Log("Saving " + newFile._ID);

        // When the level is saved under an id other than the one it was loaded with, the manager's
        // entry for the current id is removed before the new entry is committed and saved.
        if (_lastLoadedID != _id)
        {
            LevelDataManager.GetInstance().RemoveWaypointFile(_id);
        }
        LevelDataManager.GetInstance().CommitWaypointFile(newFile);
        LevelDataManager.GetInstance().Save();

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.Encoding = System.Text.Encoding.UTF8;
        // The relative path resolves against the working directory and mirrors the resource path
        // Load reads, with .xml added.
        string filePath = "Assets/Game/Resources/Data/LevelWaypointData/level_" + _id + ".xml";
        if (usePhone == true)
        {
            filePath = "Assets/Game/Resources/Data/LevelWaypointData_phone/level_" + _id + ".xml";
        }
        Debug.Log("SAVING: " + filePath);
        // The writer is closed in finally, so the file is released even if a save step throws,
        // though a partly written file is left behind.
        XmlWriter writer = XmlWriter.Create(filePath, settings);

        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("Level");
            WriterUtils.WriteAttribute(writer, "id", _id.ToString());
            WriterUtils.WriteAttribute(writer, "townID", _townID.ToString());

            // SaveWaypoints writes WaypointData and then SpecialWaypoints, and SaveStations writes
            // Stations and then Platforms, giving the child order Load reads by index.
            SaveWaypoints(writer);

            SaveStations(writer);

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        finally
        {
            writer.Close();
        }
    }

    private void SaveWaypoints(XmlWriter writer)
    {
        writer.WriteStartElement("WaypointData");
        // The value is never lower than any id added since the last Reset, because AddWaypoint
        // raises it and RemoveWaypoint leaves it alone.
        WriterUtils.WriteAttribute(writer, "lastID", _lastWaypointID.ToString());
        foreach (int key in _wayPointDatabase.Keys)
        {
            Waypoint wpt = _wayPointDatabase[key];

            writer.WriteStartElement("Waypoint");
            WriterUtils.WriteAttribute(writer, "id", wpt._id.ToString());
            WriterUtils.WriteAttribute(writer, "x", wpt._position.x.ToString(CultureInfo.InvariantCulture));
            WriterUtils.WriteAttribute(writer, "y", wpt._position.y.ToString(CultureInfo.InvariantCulture));
            WriterUtils.WriteAttribute(writer, "walk", wpt._walkable.ToString());

            foreach (int adjID in wpt._adjacentList)
            {
                writer.WriteStartElement("Adjacent");
                WriterUtils.WriteAttribute(writer, "id", adjID.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        writer.WriteStartElement("SpecialWaypoints");
        WriterUtils.WriteAttribute(writer, "exit", _exitID.ToString());
        WriterUtils.WriteAttribute(writer, "entrance", _entranceID.ToString());
        WriterUtils.WriteAttribute(writer, "doorout", _doorOutID.ToString());
        WriterUtils.WriteAttribute(writer, "doorin", _doorInID.ToString());
        WriterUtils.WriteAttribute(writer, "mainChar", _mainCharID.ToString());
        // Assistant ids are written even when -1, so a reload goes through the optional-attribute
        // branches and restores the same value.
        WriterUtils.WriteAttribute(writer, "assistant", _assistantID.ToString());
        WriterUtils.WriteAttribute(writer, "assistantUpgrade", _assistantUpgrade.ToString());

        //in case artist didn't set top and bottom limits for hiding out, don't let things break
        SetWaypointLimits();

        WriterUtils.WriteAttribute(writer, "top", _topLimit.ToString());
        WriterUtils.WriteAttribute(writer, "bottom", _bottomLimit.ToString());
        WriterUtils.WriteAttribute(writer, "left", _leftLimit.ToString());
        WriterUtils.WriteAttribute(writer, "right", _rightLimit.ToString());
        writer.WriteEndElement();
    }

    public void SetWaypointLimits()
    {
        // Among waypoints at least 20 units inside the screen edges, the largest y becomes top,
        // smallest y bottom, smallest x left and largest x right, with ties keeping the first one
        // enumerated; e.g. waypoints 3 at (100, 50), 4 at (500, 700) and 5 at (900, 300) give top
        // 4, bottom 3, left 3, right 5.
        int closestTopLimit = -1;
        int closestBottomLimit = -1;
        int closestLeftLimit = -1;
        int closestRightLimit = -1;

        float topLimit = 0;
        float bottomLimit = 768f;
        float leftLimit = 1024f;
        float rightLimit = 0;

        foreach (int key in _wayPointDatabase.Keys)
        {
            Waypoint wpt = _wayPointDatabase[key];

            Vector2 pos = wpt._position;

            float screenOffsetCheck = 20;

            if (!IsWithinScreenOffsets(pos, screenOffsetCheck))
            {
                continue;
            }



            if (pos.y > topLimit)
            {
                topLimit = pos.y;
                closestTopLimit = key;
            }
            if (pos.y < bottomLimit)
            {
                bottomLimit = pos.y;
                closestBottomLimit = key;
            }

            if (pos.x < leftLimit)
            {
                leftLimit = pos.x;
                closestLeftLimit = key;
            }
            if (pos.x > rightLimit)
            {
                rightLimit = pos.x;
                closestRightLimit = key;
            }
        }

        // Only unset limits are filled, so ids from the file or set earlier stay; if no waypoint
        // passes the screen check, the limit stays -1.
        if (_topLimit < 0) _topLimit = closestTopLimit;
        if (_bottomLimit < 0) _bottomLimit = closestBottomLimit;
        if (_leftLimit < 0) _leftLimit = closestLeftLimit;
        if (_rightLimit < 0) _rightLimit = closestRightLimit;
    }

    public bool IsWithinScreenOffsets(Vector2 pos, float offset)
    {
        // True when pos is at least offset from the bottom and left edges, y is at most
        // SCREENHEIGHT - offset and x is strictly below SCREENWIDTH - offset.
        return (pos.y >= offset && pos.y <= (GlobalVariables.SCREENHEIGHT - offset)) && (pos.y >= offset && pos.x < (GlobalVariables.SCREENWIDTH - offset)) && (pos.x >= offset);
    }

    private void SaveStations(XmlWriter writer)
    {
        writer.WriteStartElement("Stations");
        for (int i = 0; i < StationManager.GetInstance()._stationList.Count; i++)
        {
            Station station = StationManager.GetInstance()._stationList[i];
            writer.WriteStartElement("station");
            WriterUtils.WriteAttribute(writer, "stationID", station._ID.ToString());
            WriterUtils.WriteAttribute(writer, "stationNumber", station._stationNumber.ToString());
            WriterUtils.WriteAttribute(writer, "minLevel", station._minimumLevel.ToString());
            // Positions come from each station's live game object converted to screen coordinates,
            // so stations moved in the scene are saved at their new place.
            Vector2 screenPosition = ScreenUtils.WorldToScreen(station._gameObject.transform.position);
            WriterUtils.WriteAttribute(writer, "x", screenPosition.x.ToString(CultureInfo.InvariantCulture));
            WriterUtils.WriteAttribute(writer, "y", screenPosition.y.ToString(CultureInfo.InvariantCulture));

            foreach (string key in station._waypoints.Keys)
            {
                writer.WriteStartElement("waypoint");
                WriterUtils.WriteAttribute(writer, "name", key);
                WriterUtils.WriteAttribute(writer, "id", station._waypoints[key].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        if (StationManager.GetInstance()._platforms != null)
        {
            writer.WriteStartElement("Platforms");
            foreach (int stationID in StationManager.GetInstance()._platforms.Keys)
            {
                AssistantPlatform platform = StationManager.GetInstance()._platforms[stationID];
                Vector2 screenPosition = ScreenUtils.WorldToScreen(platform.gameObject.transform.position);
                writer.WriteStartElement("platform");
                WriterUtils.WriteAttribute(writer, "stationID", stationID.ToString());
                WriterUtils.WriteAttribute(writer, "x", screenPosition.x.ToString(CultureInfo.InvariantCulture));
                WriterUtils.WriteAttribute(writer, "y", screenPosition.y.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        
    }

    public void AddWaypoint(Waypoint wpt)
    {
        // Keeps _lastWaypointID at least as large as every id passed in since the last Reset.
        if (wpt._id > _lastWaypointID)
        {
            _lastWaypointID = wpt._id;
        }

        if (!this._wayPointDatabase.ContainsKey(wpt._id))
        {
            _wayPointDatabase.Add(wpt._id, wpt);
        }
        else
        {
            _wayPointDatabase[wpt._id] = wpt;
        }
    }

    public void RemoveWaypoint(Waypoint wpt)
    {
        // The id is also removed from every remaining waypoint's adjacency list, so no edge points
        // at the deleted waypoint; List.Remove drops only the first occurrence in each list.
        int deleteID = wpt._id;
        if (this._wayPointDatabase.ContainsKey(wpt._id))
        {            
            this._wayPointDatabase.Remove(wpt._id);
            foreach (int key in _wayPointDatabase.Keys)
            {
                _wayPointDatabase[key]._adjacentList.Remove(deleteID);
            }

            if(wpt._waypointSprite != null)
                GameObject.DestroyImmediate(wpt._waypointSprite.gameObject);
            wpt = null;            
        }
    }

    public Waypoint GetWaypoint(int id)
    {
        if (this._wayPointDatabase.ContainsKey(id))
        {
            return _wayPointDatabase[id];
        }
        return null;
    }

    public void CheckSpecialWaypoint()
    {
        // Only these four ids are cleared; the entrance, assistant and limit ids keep stale
        // values, and their lookups then fall back to defaults, screen edges or null.
        if (!this._wayPointDatabase.ContainsKey(_exitID)) _exitID = -1;
        if (!this._wayPointDatabase.ContainsKey(_doorOutID)) _doorOutID = -1;
        if (!this._wayPointDatabase.ContainsKey(_doorInID)) _doorInID = -1;
        if (!this._wayPointDatabase.ContainsKey(_mainCharID)) _mainCharID = -1;
    }

    public bool ContainsID(int id)
    {
        return _wayPointDatabase.ContainsKey(id);
    }

    public void Reset()
    {
        _wayPointDatabase.Clear();
        _platformPositions.Clear();
        // This is 0, not -1, so IsLoaded reports true after any Reset.
        _lastWaypointID = 0;

        // Limits and assistant ids go back to -1, so the next file's optional attributes or
        // SetWaypointLimits decide them.
        _topLimit = -1;
        _rightLimit = -1;
        _bottomLimit = -1;
        _leftLimit = -1;

        _assistantID = -1;
        _assistantUpgrade = -1;
    }

    public Vector2 GetExitPos()
    {
        if (_wayPointDatabase.ContainsKey(_exitID))
        {
            return _wayPointDatabase[_exitID]._position;
        }
        // With no exit waypoint, the exit sits at the right screen edge, 90% of the way up.
        return new Vector2(GlobalVariables.SCREENWIDTH, GlobalVariables.SCREENHEIGHT * 0.9f);
    }

    public Vector2 GetEntrancePos()
    {
        if (_wayPointDatabase.ContainsKey(_entranceID))
        {
            return _wayPointDatabase[_entranceID]._position;
        }
        return Vector2.zero;
    }

    public float GetDoorInY()
    {
        if (_wayPointDatabase.ContainsKey(_doorInID))
        {
            return _wayPointDatabase[_doorInID]._position.y;
        }
        return 0;
    }

    public float GetDoorOutY()
    {
        if (_wayPointDatabase.ContainsKey(_doorOutID))
        {
            return _wayPointDatabase[_doorOutID]._position.y;
        }
        return 0;
    }

    public Vector2 GetMainCharPos()
    {
        if (_wayPointDatabase.ContainsKey(_mainCharID))
        {
            return _wayPointDatabase[_mainCharID]._position;
        }
        return new Vector2(GlobalVariables.SCREENWIDTH / 2, GlobalVariables.SCREENHEIGHT / 2);
    }

    public int GetRandomWalkableWaypoint(Vector2 startPos)
    {
        Vector2 exitPos = GetExitPos();      
        // Random.Range with int arguments excludes the maximum, so the x offset is 200 to 499 and
        // the y offset 150 to 299.
        float xOffset = UnityEngine.Random.Range(200, 500);
        float xPos = startPos.x + xOffset;
        // The target moves toward the horizontal centre, moves down when above half the exit's
        // height and up otherwise, and is set 100 below the exit if it ends up above it; e.g.
        // start (300, 200) on a 1024-wide screen with exit y 700 and offsets 300 and 200 gives
        // (600, 400).
        if (startPos.x > GlobalVariables.SCREENWIDTH / 2)
        {
            xPos = startPos.x - xOffset;
        }
        float yOffset = UnityEngine.Random.Range(150, 300);
        float yPos = startPos.y + yOffset;
        if (startPos.y > (exitPos.y / 2))
        {
            yPos = startPos.y - yOffset;
        }

        if (yPos > exitPos.y)
        {
            yPos = exitPos.y - 100;
        }
        return Map.GetInstance().NearestWayPoint(new Vector2(xPos, yPos), true);
    }

    public List<int> GetWaypointsInBox(Vector2 topLeft, Vector2 bottomRight)
    {
        List<int> movableWaypoints = new List<int>();
        foreach (int key in _wayPointDatabase.Keys)
        {
            Waypoint wpt = _wayPointDatabase[key];
            Vector2 pos = wpt._position;
            // topLeft carries the larger y, so a waypoint counts when its x lies between the
            // corners' x values and its y between bottomRight.y and topLeft.y, both inclusive; the
            // main character's waypoint is always excluded.
            if (topLeft.x <= pos.x && pos.x <= bottomRight.x &&
                topLeft.y >= pos.y && pos.y >= bottomRight.y &&
                wpt._id != _mainCharID)
            {
                
                movableWaypoints.Add(wpt._id);
            }
        }
        return movableWaypoints;
    }

    public Waypoint GetAssistantWaypoint()
    {
        // Null when _assistantID is not a key in the database.
        return GetWaypoint(_assistantID);
    }

    public Waypoint GetAssistantUpgradeWaypoint()
    {
        return GetWaypoint(_assistantUpgrade);
    }
}
