/*
 * Finds routes across a loaded waypoint graph and keeps an ordered set of stretcher points. Map is
 * a lazily created singleton that reads waypoints through LevelWaypointData. CreateRoute snaps
 * start and goal coordinates to nearby waypoints and runs a cost-guided search that records
 * AStarPoint entries in the shared OpenList and ClosedList. It then walks predecessor links back
 * through the closed entries and trims the start and repeated ids. Both lists are instance state
 * cleared at the start of each CreateRoute, so results depend on calls not overlapping.
 * SetStretcherPoints must run before GetFreeStretcherPoint, which scans the list it builds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Search record for one waypoint: in CreateRoute's main loop, _costDistance is the travelled
/// distance to it, _goalDistance the straight-line distance to the goal waypoint, and _totalCost
/// their sum. An id of -1 means no waypoint or, for _prevWaypointID, no predecessor.
/// </summary>
public class AStarPoint
{
    public int _waypointID;
    public int _prevWaypointID;
    public float _costDistance;
    public float _goalDistance;
    public float _totalCost;

    public AStarPoint()
    {
        _waypointID = -1;
        _prevWaypointID = -1;
        _costDistance = 0f;
        _goalDistance = 0f;
        _totalCost = 0f;
    }

    public AStarPoint(int id)
    {
        _waypointID = id;
        _prevWaypointID = -1;
        _costDistance = 0f;
        _goalDistance = 0f;
        _totalCost = 0f;
    }
}

public class Map
{
    // Singleton Handling
    #region 
    private static Map SINGLE_INSTANCE = null;

    /// <summary>
    /// Creates the instance on first use; Destroy does not reset it, so later calls return the same
    /// object.
    /// </summary>
    public static Map GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new Map();
        }
        return SINGLE_INSTANCE;
    }
    #endregion

    // Init
    #region
    public Map()
    {
        // Takes the shared LevelWaypointData instance, through which most waypoint lookups in this
        // class go.
        _waypointData = LevelWaypointData.GetInstance();
        _stretcherPoints = new List<StretcherPoint>();
    }

    // Data
    private LevelWaypointData _waypointData;

    /// <summary>
    /// Search state shared across calls: both lists are cleared at the start of each CreateRoute
    /// and emptied again by Destroy.
    /// </summary>
    private List<AStarPoint> OpenList = new List<AStarPoint>();
    private List<AStarPoint> ClosedList = new List<AStarPoint>();
    public List<StretcherPoint> _stretcherPoints;
    #endregion

    // Setup
    #region

    public void LoadWaypoints(int waypointFileID)
    {
        // Loads only once, so a different file id is ignored while data is already loaded. Routing
        // needs this first, since PreCheckRoute returns [-1] when no waypoints are loaded.
        if (!_waypointData.IsLoaded())
        {
            _waypointData.Load(waypointFileID, AppManager.GetInstance().IsPhone());
        }
    }

    public Waypoint GetWaypoint(int id)
    {
        return _waypointData.GetWaypoint(id);
    }

    public Vector2 GetPositionFromID(int id)
    {
        Waypoint point = GetWaypoint(id);
        // When the lookup returns null the position stays (0, 0), so callers cannot tell a missing
        // id from a waypoint at the origin.
        Vector2 pos = new Vector2(0f, 0f);

        if (point != null)
        {
            pos = point.GetPosition();
        }
        return pos;
    }

    public int WaypointNearestCenter()
    {
        // Half the screen size is truncated to ints, and only walkable waypoints count.
        return NearestWayPoint((int)(GlobalVariables.SCREENWIDTH / 2f), (int)(GlobalVariables.SCREENHEIGHT / 2f), true);
    }

    public int NearestWayPoint(Vector2 point, bool walkablecheck = false) { return NearestWayPoint((int)point.x, (int)point.y, walkablecheck); }
    /// <summary>
    /// Linear scan over every waypoint that keeps the closest candidate. A candidate needs at least
    /// one adjacent waypoint unless bypassAdjacentCheck is set, and must be walkable when
    /// walkablecheck is set. Returns -1 when nothing qualifies; on equal distances the strict
    /// comparison keeps the first one enumerated.
    /// </summary>
    public int NearestWayPoint(int x, int y, bool walkablecheck = false, bool bypassAdjacentCheck = false)
    {
        int idPoint = -1;
        float shortestDist = 9999999f;

        Vector2 pos = new Vector2(x, y);

        foreach (int key in _waypointData._wayPointDatabase.Keys)
        {
            Waypoint pt = _waypointData._wayPointDatabase[key];
            float ptdist = Vector2.Distance(pos, pt.GetPosition());
            if (ptdist < shortestDist)
            {
                if (bypassAdjacentCheck || pt.GetAdjacentList().Count > 0)
                {
                    bool isWalkable = true;
                    if (walkablecheck)
                    {
                        isWalkable = pt._walkable;
                    }

                    if (isWalkable)
                    {
                        shortestDist = ptdist;
                        idPoint = pt.GetID();
                    }
                }
            }
        }

        return idPoint;
    }

    #endregion

    // A* Search functions
    #region

    public bool CheckInAstarList(AStarPoint focusPoint, List<AStarPoint> aStarList)
    {
        // Returns false when the list already holds the same waypoint with a cost distance no
        // greater than focusPoint's, true otherwise, including for an empty list. Example: the
        // list holds id 4 at cost 12; a new id 4 at cost 15 gives false, at cost 10 gives true.
        bool pointIsUnique = true;

        for (int i = 0; i < aStarList.Count; i++)
        {
            AStarPoint pt = aStarList[i];

            if (focusPoint._waypointID == pt._waypointID)
            {
                if (pt._costDistance <= focusPoint._costDistance)
                {
                    pointIsUnique = false;
                    break;
                }
            }
        }

        return pointIsUnique;
    }


    /// <summary>
    /// Returns the entry with the smallest _totalCost, keeping the first on ties, or null for an
    /// empty list or when no cost is below 10000000.
    /// </summary>
    public AStarPoint GetLowestCost(List<AStarPoint> aStarList)
    {
        AStarPoint retPoint = null;
        float lowestCost = 10000000f;

        foreach (AStarPoint pt in aStarList)
        {
            if (pt._totalCost < lowestCost)
            {
                retPoint = pt;
                lowestCost = pt._totalCost;
            }
        }

        return retPoint;
    }


    /// <summary>
    /// Returns waypoint ids from near the start to the goal waypoint. Special results: [-1] when no
    /// waypoints are loaded, a single id when start and goal share a nearest waypoint, an empty
    /// list when an expanded waypoint has no usable neighbours, and two ids after more than 500
    /// loop passes.
    /// </summary>
    public List<int> CreateRoute(int startX, int startY, int goalX, int goalY, bool onlyWalkable = true)
    {
        Vector2 startPos = new Vector2(startX, startY);
        Vector2 goalPos = new Vector2(goalX, goalY);

        #region Setup & Error Check

        // The pre-check snaps both points without the walkable filter.
        List<int> precheckRoute = PreCheckRoute(startPos, goalPos);
        if (precheckRoute.Count > 0)
        {
            return precheckRoute;
        }

        // Here the walkable filter applies when onlyWalkable is set, so these ids can differ from
        // the pre-check's.
        int startid = NearestWayPoint(startPos, onlyWalkable);
        int goalid = NearestWayPoint(goalPos, onlyWalkable);
        Vector2 startwaypos = GetPositionFromID(startid);
        Vector2 goalwaypos = GetPositionFromID(goalid);

        OpenList.Clear();
        ClosedList.Clear();

        AStarPoint startpoint = new AStarPoint(startid);
        // The start entry's _goalDistance holds the gap from the raw start position to its snapped
        // waypoint. prev_cost_dist below begins with the same gap, so every later cost distance
        // includes it.
        startpoint._goalDistance = Vector2.Distance(startPos, startwaypos);
        startpoint._totalCost = startpoint._goalDistance;
        // The start goes straight into the closed list, so a neighbour step back to it, with cost
        // distance at least as high, is never queued.
        ClosedList.Add(startpoint);
        #endregion

        #region Main Loop
        int loops = 0;

        int current_id = startid;
        float prev_cost_dist = Vector2.Distance(startPos, startwaypos);
        // Each pass expands current_id; the loop ends when the goal waypoint becomes current or
        // one of the break or return paths runs.
        while (current_id != goalid)
        {
            loops++;

            float lowest_cost = 100000000f;

            // Get current point to move towards
            Waypoint fpoint = GetWaypoint(current_id);

            if (fpoint == null)
            {
                Debug.Log("A* SEARCH PROBLEM: NULL focused waypoint");
                break;
            }

            List<int> adjacentPoints = new List<int>();
            adjacentPoints = fpoint.GetAdjacentList();

            if (onlyWalkable)
            {
                // Dropping unwalkable neighbours can empty the list, which ends the search below.
                adjacentPoints = FilterWalkablePoints(adjacentPoints);
            }

            // If the filtered neighbour list is empty the method returns precheckRoute, which is
            // known to be empty here because a non-empty pre-check already returned.
            int next_id = -1;

            // Set default next point
            if (adjacentPoints.Count > 0)
            {
                next_id = adjacentPoints[0];
            }
            else
            {
                // No possible paths, return empty list
                return precheckRoute;
            }


            bool pointIsUnique = false;
            // Look at adjacent points (find one with lowest COSTS)
            foreach (int point in adjacentPoints)
            {
                Waypoint adjpoint = GetWaypoint(point);
                if (adjpoint == null)
                {
                    continue;
                }
                AStarPoint aStarPt = new AStarPoint(point);
                aStarPt._prevWaypointID = current_id;

                float goal_distance = Vector2.Distance(adjpoint.GetPosition(), goalwaypos);
                float costs_distance = Vector2.Distance(fpoint.GetPosition(), adjpoint.GetPosition());
                // Total cost is travelled plus remaining distance: prev_cost_dist 10, edge 20 and
                // goal distance 30 give a cost distance of 30 and a total of 60.
                float approx_total_cost = prev_cost_dist + costs_distance + goal_distance;


                aStarPt._costDistance = prev_cost_dist + costs_distance;
                aStarPt._goalDistance = goal_distance;
                aStarPt._totalCost = approx_total_cost;

                bool newInOpen = CheckInAstarList(aStarPt, OpenList);
                // Both checks must pass: a neighbour already reached at equal or lower cost in
                // either list is not queued again.
                bool newInClosed = CheckInAstarList(aStarPt, ClosedList);

                // pointIsUnique holds the result for the cheapest neighbour, and that
                // decides which branch runs below.
                bool newIsUnique = newInOpen && newInClosed;

                AddToOpen(aStarPt, newIsUnique);

                // Only the cheapest neighbour of this expansion can be stepped to directly; on
                // ties the earlier neighbour stays.
                if (approx_total_cost < lowest_cost)
                {
                    next_id = adjpoint.GetID();
                    lowest_cost = approx_total_cost;
                    pointIsUnique = newIsUnique;
                }
            }

            if (pointIsUnique)
            {
                // The cheapest neighbour was just queued, so it moves from OpenList to ClosedList
                // and its cost distance carries into the next pass.
                prev_cost_dist = GetPointFromOpenToClosed(next_id);
            }
            else // No new points to add, check for waypoint with lowest cost
            {
                // pull lowest cost point from open list
                AStarPoint lowestCostPt = GetLowestCost(OpenList);
                // Otherwise the search falls back to the cheapest open entry overall, which need
                // not be adjacent to current_id. SummarizeClosedList therefore follows
                // _prevWaypointID rather than list order.
                if (lowestCostPt != null)
                {
                    ClosedList.Add(lowestCostPt);
                    prev_cost_dist = lowestCostPt._costDistance;
                    next_id = lowestCostPt._waypointID;
                    OpenList.Remove(lowestCostPt);
                }
                else
                {
                    Debug.Log("A* SEARCH PROBLEM: Empty Open List");
                    Debug.Log("Closed list has size of " + ClosedList.Count);
                    // With nothing left to expand, the closed list is cut to the leading run next
                    // to the start before the route is built from it.
                    ClosedList = CleanClosedList(ClosedList);
                    break;
                }
            }

            // Some failsafe code in case of a fail
            if (loops > 500)
            {
                Debug.Log("A* SEARCH PROBLEM: Algo taking to long");
                Debug.Log("Open list has size of " + OpenList.Count);
                Debug.Log("Closed list has size of " + ClosedList.Count);
                // ClosedList[0] is the start entry added during setup, so this returns the start
                // id twice.
                return FailedReturnList(startid);
            }

            current_id = next_id;
        }
        #endregion


        // Bringing order into chaos
        List<int> closedListIDs = SummarizeClosedList(ClosedList);
        // The raw start coordinates, not the snapped waypoint, decide whether the first waypoint
        // is skipped.
        Vector2 newstartPos = new Vector2(startX, startY);
        List<int> returnList = RemoveUnNeededStart(newstartPos, goalwaypos, closedListIDs);

        return returnList;
    }

    /// <summary>
    /// Appends each id and a ", " separator to the header before logging it as one line.
    /// </summary>
    public void DebugAStarList(string header, List<AStarPoint> list)
    {
        foreach (AStarPoint aStarPt in list)
        {
            header += aStarPt._waypointID + ", ";
        }
        Debug.Log(header);
    }

    public void DebugList(string header, List<int> list)
    {
        foreach (int id in list)
        {
            header += id + ", ";
        }
        Debug.Log(header);
    }
    #endregion

    #region Helper Functions

    private List<int> FilterWalkablePoints(List<int> points)
    {
        List<int> walkablePoints = new List<int>();
        foreach (int pt in points)
        {
            if (GetWaypoint(pt)._walkable)
            {
                walkablePoints.Add(pt);
            }
        }
        return walkablePoints;
    }

    /// <summary>
    /// Returns [-1] for an empty database, [id] when both points snap to the same waypoint, and an
    /// empty list when the search must run; CreateRoute treats any non-empty result as final.
    /// </summary>
    private List<int> PreCheckRoute(Vector2 start, Vector2 goal)
    {
        // Do some checks first
        if (_waypointData._wayPointDatabase.Count == 0)
        {
            Debug.Log("A* SEARCH PROBLEM: No Waypoints Loaded");
            List<int> nullList = new List<int>();
            nullList.Add(-1);
            return nullList;
        }

        // Check to see if they are even in the same nearest waypoint
        int startid = NearestWayPoint(start);
        int goalid = NearestWayPoint(goal);

        if (startid == goalid)
        {
            List<int> returnroute = new List<int>();
            returnroute.Add(startid);
            return returnroute; ;
        }

        return new List<int>();
    }


    /// <summary>
    /// newPoint is CreateRoute's combined CheckInAstarList result for both lists.
    /// </summary>
    private void AddToOpen(AStarPoint aStarPt, bool newPoint)
    {
        if (newPoint)
        {
            OpenList.Add(aStarPt);
        }
    }

    private List<int> FailedReturnList(int startID)
    {
        List<int> retList = new List<int>();
        retList.Add(startID);
        if (ClosedList.Count > 0)
        {
            retList.Add(ClosedList[0]._waypointID);
        }
        return retList;
    }

    /// <summary>
    /// Returns 0 when nextID is not in OpenList. The break right after Remove stops the foreach
    /// from advancing over the modified list, which would throw.
    /// </summary>
    private float GetPointFromOpenToClosed(int nextID)
    {
        float prev_cost_dist = 0f;

        foreach (AStarPoint tmpPt in OpenList)
        {
            if (tmpPt._waypointID == nextID)
            {
                ClosedList.Add(tmpPt);
                prev_cost_dist = tmpPt._costDistance;
                OpenList.Remove(tmpPt);
                break;
            }
        }
        return prev_cost_dist;
    }

    /// <summary>
    /// Keeps ClosedList[0] and the entries after it while each has a _goalDistance no larger than
    /// the first entry's and is adjacent to the first entry's waypoint; the first failure ends the
    /// scan. The comparison point stays ClosedList[0] throughout.
    /// </summary>
    private List<AStarPoint> CleanClosedList(List<AStarPoint> ClosedList)
    {
        List<AStarPoint> newList = new List<AStarPoint>();
        int size = ClosedList.Count;

        if (size <= 0)
        {
            return newList;
        }

        AStarPoint startPoint = ClosedList[0];
        newList.Add(ClosedList[0]);
        for (int i = 1; i < size; i++)
        {
            // Check Adjacency and start going towards goal
            if (startPoint._goalDistance < ClosedList[i]._goalDistance)
            {
                break;
            }

            Waypoint startWaypoint = LevelWaypointData.GetInstance().GetWaypoint(startPoint._waypointID);

            if (!startWaypoint._adjacentList.Contains(ClosedList[i]._waypointID))
            {
                break;
            }

            newList.Add(ClosedList[i]);
        }

        return newList;
    }

    /// <summary>
    /// Rebuilds the route backwards. The last closed entry and entry 0 are always kept; each
    /// earlier entry whose id matches the current entry's _prevWaypointID is kept and becomes
    /// current. Example: A, B(prev A), C(prev A), D(prev C) yields D, C, A.
    /// </summary>
    private List<int> SummarizeClosedList(List<AStarPoint> ClosedList)
    {
        List<int> retList = new List<int>();

        AStarPoint currentPt = ClosedList[ClosedList.Count - 1];
        for (int j = ClosedList.Count - 1; j >= 0; j--)
        {
            bool addPoint = ((j == 0) || (j == (ClosedList.Count - 1)));
            if (!addPoint)
            {
                if (currentPt._prevWaypointID == ClosedList[j]._waypointID)
                {
                    addPoint = true;
                    currentPt = ClosedList[j];
                }
            }

            if (addPoint)
            {
                retList.Add(ClosedList[j]._waypointID);
            }
        }

        List<int> correctRetList = new List<int>();
        // Reverses the ids into start-to-goal order, so the example above becomes A, C, D.
        int count = retList.Count - 1;
        for (int i = 0; i < retList.Count; i++)
        {
            correctRetList.Add(retList[count - i]);
        }

        return correctRetList;
    }
    #endregion

    // End of A*
    public List<int> RandomRoute(int currentX, int currentY)
    {
        // Random.Range with int arguments excludes the maximum, so goalX is 400 to 699 and goalY
        // 400 to 599.
        float goalX = UnityEngine.Random.Range(400, 700);
        float goalY = UnityEngine.Random.Range(400, 600);
        // From positions past the screen centre, the goal is mirrored to a negative coordinate on
        // that axis.
        if (currentX > GlobalVariables.SCREENWIDTH / 2f)
        {
            goalX *= -1f;
        }
        if (currentY > GlobalVariables.SCREENHEIGHT / 2f)
        {
            goalY *= -1f;
        }

        // A negated goalX is always below 100, so it becomes 100; goalY has no such clamp and can
        // stay negative.
        if (goalX < 100f)
        {
            goalX = 100f;
        }

        return CreateRoute(currentX, currentY, (int)goalX, (int)goalY);
    }


    /// <summary>
    /// Drops the first id when the start position is closer to the second waypoint than the first
    /// waypoint is, then cuts loops. The removal changes the caller's list itself, because
    /// returnClosedList is the same reference.
    /// </summary>
    public List<int> RemoveUnNeededStart(Vector2 start, Vector2 goal, List<int> closedList)
    {
        List<int> returnClosedList = closedList;
        if (closedList.Count >= 2)
        {
            Vector2 firstClosedPos = GetPositionFromID(closedList[0]);
            Vector2 secClosedPos = GetPositionFromID(closedList[1]);

            float distFirstToSec = Vector2.Distance(firstClosedPos, secClosedPos);
            float distStartToSec = Vector2.Distance(start, secClosedPos);

            if (distStartToSec < distFirstToSec)
            {
                returnClosedList.RemoveAt(0);
            }
        }

        List<int> cleanedList = new List<int>();
        // When a later occurrence of the current id exists, i jumps to it and the detour in
        // between is dropped. Example: 3, 5, 7, 5, 9 becomes 3, 5, 9.
        for (int i = 0; i < returnClosedList.Count; i++)
        {
            int pt1 = returnClosedList[i];
            for (int j = i + 1; j < returnClosedList.Count; j++)
            {
                int pt2 = returnClosedList[j];
                if (pt1 == pt2)
                {
                    i = j;
                }
            }

            cleanedList.Add(returnClosedList[i]);
        }

        return cleanedList;
    }


    /// <summary>
    /// Snaps each position to its nearest waypoint with adjacents, then orders the ids by distance
    /// from the exit position, farthest first. Two positions that snap to the same waypoint give
    /// two entries.
    /// </summary>
    public void SetStretcherPoints(List<Vector2> stretcherPositions)
    {
        _stretcherPoints.Clear();

        List<int> stretcherIDs = new List<int>();
        foreach (Vector2 vect in stretcherPositions)
        {
            int id = NearestWayPoint(vect);
            stretcherIDs.Add(id);
        }

        List<float> distFromMorgue = new List<float>();
        Vector2 exitPt = _waypointData.GetExitPos();

        for (int i = 0; i < stretcherIDs.Count; i++)
        {
            Vector2 pos = GetPositionFromID(stretcherIDs[i]);
            distFromMorgue.Add(Vector2.Distance(exitPt, pos));
        }

        // Arrange stretcher points via descenting distance from morgue (hence the swaps)
        for (int aa = 0; aa < distFromMorgue.Count; aa++)
        {
            for (int bb = aa + 1; bb < distFromMorgue.Count; bb++)
            {
                // Exchange sort: when a later distance is larger the pair swaps, and the ids swap
                // in step to stay matched. Example: 5, 9, 7 becomes 9, 5, 7, then 9, 7, 5.
                if (distFromMorgue[aa] < distFromMorgue[bb])
                {
                    // Swap Both
                    float swapVal = distFromMorgue[aa];
                    distFromMorgue[aa] = distFromMorgue[bb];
                    distFromMorgue[bb] = swapVal;

                    int swapID = stretcherIDs[aa];
                    stretcherIDs[aa] = stretcherIDs[bb];
                    stretcherIDs[bb] = swapID;
                }
            }
        }

        // Finally create the stretcher points
        for (int a = 0; a < stretcherIDs.Count; a++)
        {
            StretcherPoint sp = new StretcherPoint(GetWaypoint(stretcherIDs[a]));
            _stretcherPoints.Add(sp);
        }
    }

    /// <summary>
    /// Scans from farthest to nearest and returns the first point without a station, or null. With
    /// considerPrevPoints, a free point is returned only if it is the last one or no point from
    /// index 2 onward has a station. That check does not depend on aa, so it gives the same answer
    /// for every candidate.
    /// </summary>
    public StretcherPoint GetFreeStretcherPoint(bool considerPrevPoints = false)
    {
        for (int aa = 0; aa < _stretcherPoints.Count; aa++)
        {
            if (!(_stretcherPoints[aa].HasStation()))
            {
                if (!considerPrevPoints)
                {
                    return _stretcherPoints[aa];
                }
                else
                {
                    // good for last index
                    if (aa == (_stretcherPoints.Count - 1))
                    {
                        return _stretcherPoints[aa];
                    }

                    bool indexOk = true;

                    for (int bb = 2; bb < _stretcherPoints.Count; bb++)
                    {
                        if (_stretcherPoints[bb].HasStation())
                        {
                            indexOk = false;
                        }
                    }

                    if (indexOk)
                    {
                        return _stretcherPoints[aa];
                    }
                }
            }
        }

        return null;
    }

    #region Cleaning Up
    /// <summary>
    /// Clears the search lists and drops the waypoint data reference; the static instance stays in
    /// place.
    /// </summary>
    public void Destroy()
    {
        OpenList.Clear();
        ClosedList.Clear();
        _waypointData = null;
    }
    #endregion
}
