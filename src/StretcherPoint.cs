/*
 * Pairs a waypoint with the Station placed on it, if any; HasStation is true once _stretcher is
 * set.
 */
using UnityEngine;

public class StretcherPoint {
    public Waypoint _waypoint;
    public Station _stretcher;

    public StretcherPoint(Waypoint waypt)
    {
        _waypoint = waypt;
        _stretcher = null;
    }

    public bool HasStation()
    {
        return _stretcher != null;
    }
}
