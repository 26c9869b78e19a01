using UnityEngine;

/// <summary>
/// Rotates a cloud from _startAngle to _endAngle, then snaps back and repeats with a new random
/// speed.
/// </summary>
public class Clouds : MonoBehaviour {

    //cloud swings from the start angle to the end angle at a random rate
    private const float _MIN_SPEED = 0.3f;
    private Vector3 _rotationAxis = new Vector3(0, 0, 1);
    public float _timer = 0;
    public float _speed = 1.0f;
    public float _startAngle = -33;
    public float _endAngle = 22;
    public float _travelTime = 10;
    private float _ratio;




    void Awake()
    {
        //generate cloud characteristics
        RestartCloud();
        // Starts each cloud partway through its swing so that clouds do not move in step. This
        // uses the _travelTime that RestartCloud has just computed.
        _timer = Random.value * _travelTime;
    }

    // Use this for initialization
    void Start()
    {
    }

    void RestartCloud()
    {
        // Speed falls between _MIN_SPEED and twice that value, in degrees per second.
        _speed = Random.value * _MIN_SPEED + _MIN_SPEED;
        // Example: a span of 55° at 0.5°/s gives 110 s per swing.
        _travelTime = (_endAngle - _startAngle) / _speed;
        _timer = 0;
        _ratio = 0;
    }

    // Update is called once per frame
    void Update()
    {

        _timer += Time.deltaTime;
        _ratio = _timer / _travelTime;
        // When a swing ends, the cloud jumps straight back to _startAngle in the same frame.
        if (_ratio >= 1.0f)
        {
            RestartCloud();
        }
        float angle = ((_endAngle - _startAngle) * _ratio) + _startAngle;
        gameObject.transform.localRotation = Quaternion.AngleAxis(angle, _rotationAxis);
    }//end update
}//end class
