using UnityEngine;

//*
//* Backgrounds which will move at different speeds. 
//* This is what allows us to create a parallax effect. 
//*
//* A background object is NOT the same thing as a background layer! 
//* A background layer holds many background objects the same way 
//* an UL-LI holds many LI's inside. 
//*
[RequireComponent(typeof(GMSprite))] 
public class MatchThreeBackgroundObject : GMSpriteObject {
    private const float SCREEN_OFFSET = .2f;

    // How fast the object tweens across the screen.
    public float _tweenSpeed;
    // What's the lower and upper-end of the random position gamobject should show on screen.
    public int _randomResetDistanceLowerRange;
    public int _randomResetDistanceUpperRange;

    // This is used to signify when the background started its journey, but with an offset from the screen.
    private bool _active;

    // This is the time the object will take to go across the screen.
    private float _totalTravelDistance;
    // Converts the remaining travel into a position on screen.
    private float _xPosMultiplier;

    // This is the original position of the object on the Y-axis.
    private float _originalYPosition;
    // How much distance is left before object exits the screen.
    private float _distanceLeftToLeftMost;
    // How much distance is left before the object starts its journey again.
    private float _distanceLeftToRespawn;

    // Track travelled until offscreen 
    private float _travelEndPoint;
    // Track respawn point before actually respawn 
    private float _respawnPoint;

    // 
    // Initializes the object for use.
    //
    public void Initialize(float screenTrackDistance) {
        // The track length is converted into time units by dividing by the tween speed, so a
        // _tweenSpeed of zero makes every later value infinite or NaN.
        _totalTravelDistance = screenTrackDistance / _tweenSpeed;
        // This is the scale from remaining travel to screen x. For example, with a width of 10 and
        // a total travel of 20, each unit of travel moves the object 0.5 in x.
        _xPosMultiplier = ScreenUtils.SCREEN_WIDTH / _totalTravelDistance;
        _originalYPosition = GetPosition().y;
        _active = true;
        _distanceLeftToRespawn = 0;
        // The object starts from its placed x. On a width of 10 with a total of 20, an object at x
        // = 5 has 10 units left to go.
        _distanceLeftToLeftMost = (GetPosition().x / ScreenUtils.SCREEN_WIDTH) * _totalTravelDistance;
        // The object keeps moving until it is a fifth of the total travel past zero, so it leaves
        // fully off screen before it deactivates.
        _travelEndPoint = -_totalTravelDistance * SCREEN_OFFSET;
        // The respawn point sits the same fifth beyond the far end, which brings the object back
        // in from off screen.
        _respawnPoint = _totalTravelDistance + (_totalTravelDistance * SCREEN_OFFSET); // the comparison is against the leftmost position which is registered first   
    }

    //
    // Updates the position of the object based on how much distance has shifted.
    //
    public void UpdatePosition(float distanceTravelled) {
        if(_active) {
            _distanceLeftToLeftMost -= distanceTravelled;
            SetPosition(_distanceLeftToLeftMost * _xPosMultiplier, _originalYPosition);
            if(_distanceLeftToLeftMost <= _travelEndPoint) {
                _active = false;
                // The int overload of Random.Range excludes the upper value, so the gap is at most
                // _randomResetDistanceUpperRange - 1.
                _distanceLeftToRespawn = Random.Range(_randomResetDistanceLowerRange, _randomResetDistanceUpperRange);
            }
        } else {
            // While the object is hidden it does not move, and only the gap before its return
            // shrinks.
            _distanceLeftToRespawn -= distanceTravelled;
            if(_distanceLeftToRespawn <= 0) {
                _active = true;
                // Any overshoot past zero is dropped here, because the object restarts exactly at
                // the respawn point.
                _distanceLeftToLeftMost = _respawnPoint;
                SetPosition(_distanceLeftToLeftMost * _xPosMultiplier, _originalYPosition);
            }
        }
    }
}
