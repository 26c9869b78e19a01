/*
 * Swings the attached object back and forth about its local z axis around 40 degrees, each swing
 * starting fast and slowing down. Update rotates by speed times frame time and shrinks speed every
 * frame. When the angle passes the target in the current direction, or speed falls to 1 or below,
 * SetTargetAngle reverses direction and picks a new target and speed.
 */
using UnityEngine;

public class CompassFace : MonoBehaviour {

    //rotates to a specified speed and angle
    private const float _MID_ANGLE = 40.0f;
    private const float _DELTA_ANGLE = 60.0f;//left or right for the angle
    private const float _DECCELERATION = 0.998f;
    private float _currentAngle;
    private float _targetAngle;
    private float _speed;
    private float _direction = 1.0f;
    private Vector3 _axis = new Vector3(0, 0, 1);
    

    void Awake()
    {
        _currentAngle = gameObject.transform.localRotation.eulerAngles.z;
    }


	// Use this for initialization
	void Start () {
        _currentAngle = gameObject.transform.localRotation.eulerAngles.z;
	}
	
	

    // Update is called once per frame
    void Update () {
        if (_speed > 1.0f)
        {
            float addToAngle = _direction * _speed * Time.deltaTime;
            _currentAngle += addToAngle;
            gameObject.transform.localRotation = Quaternion.AngleAxis(_currentAngle, _axis);
            _speed *= _DECCELERATION;
            if (_direction > 0)
            {
                if (_currentAngle >= _targetAngle)
                {
                    SetTargetAngle();
                }
            }
            else
            {
                if (_currentAngle <= _targetAngle)
                {
                    SetTargetAngle();
                }
            }
        }
        else
        {
            SetTargetAngle();
        }

    }//end update

    private void SetTargetAngle()
    {
        _direction *= -1.0f;
        // The target is 40 plus or minus 36 to 60 degrees: moving positive it lies in 76..100,
        // moving negative in -20..4.
        _targetAngle = _MID_ANGLE + (_direction * (Random.value * 0.4f + 0.6f) * _DELTA_ANGLE);
        _speed = 30 + Random.value * 20;
    }
}//end class
