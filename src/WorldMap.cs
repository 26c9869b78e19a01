/*
 * Rotates the world map around the z axis between a minimum and a maximum angle. The map follows
 * horizontal drags and, after release, coasts with a speed that decays each frame. Each angle
 * change, from drag, coasting, SetTownAngle or SetDefaultAngle, goes through SetAngle. SetAngle
 * clamps the angle, then slides the sky and tilts the moon by the angle's position within the
 * range, and refreshes the map tutorials when they are on. Awake builds the sky, land, moon, glow
 * and cloud objects. LoadAnimations adds looping sprite animations, which Update advances every
 * frame. Weak devices skip the animated extras.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldMap : MonoBehaviour
{
    #region Public Constants
    #endregion
    #region Private Constants
	/// <summary>
	/// Factor applied to the coasting speed once per frame in Update, not per second.
	/// </summary>
	private const float _DECCELERATE = 0.997f;
    private const float _DEGREE_PER_WORLD = 9;  // degrees that the pointer will move for each world
    private const float _SPEED_MULTIPLIER = 30;
    private const int _X_POSITION_LIMIT = 20;
    private const float _MIN_ANGLE_MOON = 0; // the angle of rotation for the moon at min angle
    private const float _MAX_ANGLE_MOON = 12; // the angle of rotation for the moon at max angle
    /// <summary>
    /// In screen units. A release farther than this from the press point makes MouseUp report that
    /// it consumed the click.
    /// </summary>
    private const int _X_DRAG_ALLOWANCE = 10; // the x distance allowed between mouse down and up before slowdown will be applied

    #endregion
    #region Public Variables
    #endregion
    #region Private Variables
    /// <summary>
    /// These four are per-device limits. Awake replaces them with the DeviceData values when device
    /// data exists.
    /// </summary>
    private float _MIN_ANGLE = 1.1f;
	private float _MAX_ANGLE = 19.3f;   // max angle of rotation
    private float _MIN_SKY_X = -2.1f;    // minimum position of sky at map angle 0
    private float _MAX_SKY_X = 0;    // maximum position of sky at map max angle
    private float _startAngle;
    private bool _mapHeld;
    
	private float _speed;
    private float _mouseDownX;

    /// <summary>
    /// Rolling window of the last _X_POSITION_LIMIT drag x positions. SetupSlowDown averages it to
    /// get the release speed.
    /// </summary>
    private List<float> _lastMouseXPositions = new List<float>();
    /// <summary>
    /// Sign applied to the coasting step. Releasing to the right of the press point sets it to -1,
    /// so the map keeps turning the same way the drag turned it.
    /// </summary>
    private float _direction = 1;

    private Vector3 _axis = new Vector3(0, 0, 1);    // the axis of rotation

    private GameObject _sky;
    private GameObject _landmass;
    private GameObject _moon;
    private GameObject _moonParent;

	private GameObject _worldAnimations;
	private GameObject _oceanAnimations;	
	
	private List<float> _townAngles = new List<float>();

    private List<SpriterAnimatedSprite> _spriterAnimations;
    #endregion

    void Awake()
    {
        DeviceData devData = AppManager.GetInstance().GetDeviceData();
        if (devData != null)
        {
            _MIN_ANGLE = devData.MinMapAngle;
            _MAX_ANGLE = devData.MaxMapAngle;
            _MIN_SKY_X = devData.MinSkyX;
            _MAX_SKY_X = devData.MaxSkyX;
        }

        _startAngle = _MIN_ANGLE;
        _mapHeld = false;
        _speed = 0;
        _mouseDownX = 0;
        _direction = 1;

        if (_spriterAnimations == null)
        {
            _spriterAnimations = new List<SpriterAnimatedSprite>();
        }
        _spriterAnimations.Clear();

        for (int i = 1; i <= 4; i++)
        {
            string cloudString = "cloud" + i.ToString();

            Transform cloud3 = gameObject.transform.FindChild(cloudString);
            if (cloud3 != null)
            {
                GameObject cloudObject = cloud3.gameObject;
                cloudObject.AddComponent<Clouds>();
            }
        }

        _sky = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/sky"));
        // Sky, moon parent, glow and sparkles hang from the map's parent so they do not rotate
        // with the map. Only the land and animation prefabs become children of the map.
        _sky.transform.parent = gameObject.transform.parent;

        _landmass = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/land"));
        AddChild(_landmass);

        _moon = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/moon"));

        _moonParent = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/MoonParent"));
        _moon.transform.parent = _moonParent.transform;
        _moonParent.transform.parent = gameObject.transform.parent;

        GameObject map_glow = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/map_glow"));
        map_glow.transform.parent = gameObject.transform.parent;

        if (GlobalVariables.IS_WEAK_DEVICE)
        {
            GMSprite moonSprite = _moon.AddComponent<GMSprite>();
            moonSprite.SetSpriteDetails("SpriteCollections/Characters/map_vfx", "moon");
        }
        else
        {
            SpriterAnimatedSprite moonGlow = new SpriterAnimatedSprite("map_vfx", "map_vfx");
            moonGlow._gameObject.transform.parent = _moon.transform;
            moonGlow._gameObject.transform.position = new Vector3(-0.02f, 0.47f, -0.01f);
            moonGlow.PlayRandomFrame("moon_glow", true);
            _spriterAnimations.Add(moonGlow);

            GMParticles gmparticle = new GMParticles("morning_sparkles");
            gmparticle._gameObject.transform.parent = gameObject.transform.parent;
            gmparticle._gameObject.transform.position = new Vector3(0, 0.85f, -0.0001f);
            gmparticle.Play(); ;
        }
		
		// Map angle for each town, indexed by town id minus 1. SetTownAngle never uses index 0, so
		// town 1 is not moved by it.
		_townAngles.Clear();
		_townAngles.Add(0);
		_townAngles.Add(0);
		_townAngles.Add(1.2f);
		_townAngles.Add(3.4f);
		_townAngles.Add(8.8f);
		_townAngles.Add(15);
		_townAngles.Add(15);
		_townAngles.Add(19);
		_townAngles.Add(19.5f);
		_townAngles.Add(19.5f);
    }

    public void AddChild(GameObject childObject)
    {
        childObject.transform.parent = gameObject.transform;
    }

    public void LoadAnimations()
	{
        if (GlobalVariables.IS_WEAK_DEVICE)
            return;

		// Each child of the prefab gets a looping animation named after the child, attached at the
		// child's origin with no rotation.
		_worldAnimations = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/mapSpriters"));
		int count = _worldAnimations.transform.childCount;
		for (int i=0; i<count; i++)
		{
			GameObject childObject = _worldAnimations.transform.GetChild(i).gameObject;
			string childName = childObject.name;
			
			SpriterAnimatedSprite spriterSprite = new SpriterAnimatedSprite("world_map", "map_vfx");
			spriterSprite.PlayRandomFrame(childName, true);
            spriterSprite._gameObject.transform.parent = childObject.transform;
            spriterSprite._gameObject.transform.localPosition = Vector3.zero;
            spriterSprite._gameObject.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 0, 1));
			_spriterAnimations.Add(spriterSprite);
			
			if (childName == "fish_ripple")
			{
				BobbleEffect bobbleEffect = spriterSprite._gameObject.AddComponent<BobbleEffect>();
				bobbleEffect._speed = 0.008f;
				bobbleEffect._offset = 0.015f;
                bobbleEffect.StartRandomMovement();
			}
		}
        AddChild(_worldAnimations);
		
		_oceanAnimations = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Map/map_vfx"));
		count = _oceanAnimations.transform.childCount;
		for (int i=0; i<count; i++)
		{
			GameObject childObject = _oceanAnimations.transform.GetChild(i).gameObject;
			string childName = childObject.name;
			
			SpriterAnimatedSprite spriterSprite = new SpriterAnimatedSprite("map_vfx", "map_vfx");
			spriterSprite.PlayRandomFrame(childName, true);
            spriterSprite._gameObject.transform.parent = childObject.transform;
            spriterSprite._gameObject.transform.localPosition = Vector3.zero;
            spriterSprite._gameObject.transform.localRotation = Quaternion.AngleAxis(0, new Vector3(0, 0, 1));
			_spriterAnimations.Add(spriterSprite);
		}
		AddChild(_oceanAnimations);
		
		if (_landmass != null)
		{
			// Landmass children trash4 through trash14 that exist get a bobbing motion. Missing
			// numbers are skipped.
			for (int i=4; i<=14; ++i)
            {
                Transform cloud3 = _landmass.transform.FindChild("trash" + i.ToString());
				if (cloud3 != null)
	            {
	                BobbleEffect bobbleEffect = cloud3.gameObject.AddComponent<BobbleEffect>();
					bobbleEffect._speed = 0.009f;
					bobbleEffect._offset = 0.015f;
	                bobbleEffect.StartRandomMovement();
	            }
            }
		}
	}
	
    public void MouseDown(float x, float y)
    {
		Quaternion currentRotation = gameObject.transform.localRotation;
        // The drag is measured from the rotation at the moment of the press. eulerAngles.z falls
        // in 0 to 360, which matches the positive range that SetAngle clamps to.
        _startAngle = currentRotation.eulerAngles.z;

        _mouseDownX = x;
        _mapHeld = true;
		// Grabbing the map stops any coasting left from the last release.
		_speed = 0;
        _lastMouseXPositions.Clear();
    }

    public bool MouseMove(float x, float y)
    {
        if (_mapHeld)
        {
            UpdateMouseAngle(x);
            UpdateMouseXPositions(x);
        }
		
		
		return _mapHeld;
    }

    public bool MouseUp(float x, float y)
    {
		bool consumeClick = false;
        if (_mapHeld)
        {
            UpdateMouseAngle(x);
			consumeClick = SetupSlowDown(x);
        }
		
        _mapHeld = false;
        
		return consumeClick;
    }

    private void UpdateMouseXPositions(float x)
    {
        if (_lastMouseXPositions.Count < _X_POSITION_LIMIT)
        {
            _lastMouseXPositions.Add(x);
        }
        else
        {
            _lastMouseXPositions.RemoveAt(0);
            _lastMouseXPositions.Add(x);
        }
    }
	
    private bool SetupSlowDown(float x)
    {
        float pointToCalcFrom = 0;
        if (_lastMouseXPositions.Count > 0)
        {
			for(int i=0; i<_lastMouseXPositions.Count; i++)
			{
				pointToCalcFrom += _lastMouseXPositions[i];	
			}
            pointToCalcFrom /= _lastMouseXPositions.Count;
        }
        else
        {
            pointToCalcFrom = _mouseDownX;
        }

        // Speed comes from the gap between the average recent x and the release x, in world units
        // times 30. Example: an average 0.5 world units away from the release gives 15 degrees per
        // second. With no move samples, the press x is used instead.
        _speed = Mathf.Abs(ScreenUtils.ScreenDistanceToWorld(pointToCalcFrom - x) * _SPEED_MULTIPLIER);
        _direction = 1;
        if (_mouseDownX < x)
        {
            _direction = -1;
        }

        _lastMouseXPositions.Clear();
        // Direction compares the release with the press point, not with the average. So a drag
        // that turned back keeps its overall direction.
        return (Mathf.Abs(_mouseDownX - x) > _X_DRAG_ALLOWANCE) ? true : false;
    }

    public void StopSlowDown()
    {
		_speed = 0;
        _direction = 1;
    }

    private void UpdateMouseAngle(float x)
    {
        float deltaX = ScreenUtils.ScreenDistanceToWorld(_mouseDownX - x);
        // Dragging left makes deltaX positive and raises the angle by 9 degrees per world unit. A
        // drag of 0.5 world units to the left adds 4.5 degrees.
        float newAngle = _startAngle + (deltaX * _DEGREE_PER_WORLD);
        SetAngle(newAngle);
    }

    public void SetDefaultAngle()
    {
        SetAngle(_MIN_ANGLE);
    }

    private void SetAngle(float angle)
    {
        angle = Mathf.Clamp(angle, _MIN_ANGLE, _MAX_ANGLE);
        gameObject.transform.localRotation = Quaternion.AngleAxis(angle, _axis);
        
        // Position of the angle within the range, 0 at the minimum and 1 at the maximum. It drives
        // the sky and the moon.
        float ratio = (angle - _MIN_ANGLE) / (_MAX_ANGLE - _MIN_ANGLE);

        UpdateSkyPosition(ratio);
        UpdateMoonRotation(ratio);

        if (WorldMapManager.GetInstance()._withMapTutorial)
        {
            WorldMapManager.GetInstance().UpdateWorldTutorials();
        }
    }
	
	public void SetTownAngle(int townID)
	{
		int index = townID - 1;
		if (index > 0 && index < _townAngles.Count)
		{
			SetAngle(_townAngles[index]);
		}
	}

    public float GetAngle()
    {
        return gameObject.transform.localRotation.eulerAngles.z; 
    }

    private void UpdateSkyPosition(float ratio)
    {
        Vector3 pos = _sky.transform.position;        
        // Ratio 0 puts the sky at _MAX_SKY_X and ratio 1 at _MIN_SKY_X. With the defaults, a ratio
        // of 0.5 gives -1.05.
        pos.x = _MIN_SKY_X + (1 - ratio) * (_MAX_SKY_X - _MIN_SKY_X);
        _sky.transform.position = pos;
    }

    private void UpdateMoonRotation(float ratio)
    {
        // Moon tilt goes from 0 to 12 degrees as the ratio goes from 0 to 1, applied clockwise. A
        // ratio of 0.5 gives -6 degrees.
        float angle = _MIN_ANGLE_MOON + ratio * (_MAX_ANGLE_MOON);
		
        _moonParent.transform.localRotation = Quaternion.AngleAxis(-1 * angle, _axis);
    }

    void Update()
    {
        // Coasting continues while the speed is larger than the frame time. It moves speed ×
        // deltaTime degrees and stops at either limit. At 60 frames per second, 15 degrees per
        // second becomes about 11.1 after 100 frames.
        if (_speed > Time.deltaTime)
        {
            float angle = _speed * Time.deltaTime;
            Quaternion rotation = gameObject.transform.localRotation;
            float newAngle = rotation.eulerAngles.z + angle * _direction;
            if (newAngle <= _MIN_ANGLE)
            {
                newAngle = _MIN_ANGLE;
                _speed = 0;
            }
            else if (newAngle >= _MAX_ANGLE)
            {
                newAngle = _MAX_ANGLE;
                _speed = 0;
            }
            SetAngle(newAngle);

            _speed *= _DECCELERATE;
        }

        UpdateAnimations();
    }
	
	private void UpdateAnimations()
	{
        if (_spriterAnimations == null)
            return;

		for (int i=0; i<_spriterAnimations.Count; ++i)
		{
            _spriterAnimations[i].Update();
		}
	}
}
