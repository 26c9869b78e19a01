using UnityEngine;
using System.Collections.Generic;

public class MatchThreeBackgrounds : MonoBehaviour {
    //
    // On which track does the backgrounds slide on. 
    //
    public MatchThreeTrackType _track;
        
    private List<MatchThreeBackgroundObject> _bgList;

    //
    // This is used by the controller to add all objects to the list
    // for traversing via update positions.
    //
    public void Initialize(float screenTrackDistance) {
        // The list is rebuilt on every call, so calling this again re-initializes every object and
        // picks up the current children.
        _bgList = new List<MatchThreeBackgroundObject>();
        // GetComponentsInChildren also returns a component on this GameObject itself, and by
        // default it skips inactive children.
        foreach(MatchThreeBackgroundObject obj in gameObject.GetComponentsInChildren<MatchThreeBackgroundObject>()) {
            obj.Initialize(screenTrackDistance);
            _bgList.Add(obj);
        }
    }

    //
    // This is used to update the positions of all objects on this layer.
    //
    public void UpdatePositions(float distanceTravelled) {
        // UpdatePositions must not run before Initialize, because _bgList is still null until
        // then.
        foreach(MatchThreeBackgroundObject obj in _bgList) {
            obj.UpdatePosition(distanceTravelled);
        }
    }
}
