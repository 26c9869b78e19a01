/*
 * Shows a ring of up to five star sprites that circle a closed path, one visible star per point of
 * patience, and counts patience down on a decay timer. The constructor builds the path from ten
 * marker children plus the midpoints between neighbours, then deletes the markers and hides the
 * stars. Update moves the visible stars point by point; whenever the decay timer runs out, it
 * removes one patience and raises _emptyPatienceEvent at zero. SetPatience spaces visible stars
 * around the path. Decay adjustment, freezing and hiding change star speed, color or visibility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Moves one star along a single path segment, interpolating from _startPosition to _targetPosition
/// over _pathTime.
/// </summary>
public class PatienceStar
{
    public GMSprite _sprite;
    public float _timer;
    public float _pathTime;
    public int _targetPoint;
    public Vector3 _targetPosition;
    public Vector3 _startPosition;

    public PatienceStar(GMSprite starSprite)
    {
        _sprite = starSprite;
        _pathTime = 1.0f;
        _timer = 0.0f;

        // _startPosition stays the zero vector until PatienceHalo assigns a segment.
        _targetPosition = new Vector3(0.0f, .033f, .1f);
    }

    public void SetPosition(Vector3 pos)
    {
        _sprite.gameObject.transform.localPosition = pos;
    }

    public bool Update(float delta)
    {
        _timer += delta;

        // Clamping keeps the Lerp fraction at most 1, so the star stops on the target and Update
        // keeps returning true until the timer is reset.
        if (_timer >= _pathTime)
        {
            _timer = _pathTime;
        }

        Vector3 newPos = Vector3.Lerp(_startPosition, _targetPosition, _timer / _pathTime);
        SetPosition(newPos);

        return (_timer >= _pathTime);
    }

    public void Destroy()
    {
        if (_sprite != null)
        {
            _sprite.DestroySprite();
            _sprite = null;
        }
    }
    
}

public class PatienceHalo
{
    /// <summary>
    /// Base length of the decay countdown in units of Update's delta; _decayAdjustment is added
    /// each time the timer restarts.
    /// </summary>
    public float _decayRate = 30.0f;
    public float _decayTimer = 30.0f;
    public List<PatienceStar> _stars;
    public GameObject _gameObject;
    public List<Vector3> _pathPoints;
    /// <summary>
    /// Example: _decayRate 30 and _decayAdjustment 5 give 35 units between decrements; a negative
    /// value shortens the gap.
    /// </summary>
    public float _decayAdjustment;

    /// <summary>
    /// SetPatience caps this at the star count, and the decrement methods keep it from going below
    /// 0.
    /// </summary>
    public int _patience;
    private float _starDistance;
    public bool _disableDecrementing;

    //Defaults
    private float _rotateSpeed = GlobalVariables.PATIENCE_SPEED;
    private bool _hideStars;

    private int _redStar;
    private int _yellowStar;
    private int _greenStar;
    private int _blueStar;

    public delegate void EmptyPatienceEvent();
    public EmptyPatienceEvent _emptyPatienceEvent;

    public PatienceHalo()
    {
        _patience = 5;
        _disableDecrementing = false;

        //Create the halo
        _gameObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/PatienceHalo"));
        _gameObject.name = "patience_halo";

        _pathPoints = new List<Vector3>();

        // Each marker adds itself and the midpoint to the next marker, with marker 10 pairing back
        // to marker 1, giving a closed loop of 20 points.
        for (int i = 1; i <= 10; i++)
        {
            Transform pathTransform = _gameObject.transform.FindChild(i.ToString());

            _pathPoints.Add(pathTransform.localPosition);

            int nextIndex = i + 1;
            if(nextIndex > 10)
                nextIndex = 1;
            
            Transform nextPoint = _gameObject.transform.FindChild(nextIndex.ToString());

            Vector3 halfway = (pathTransform.localPosition + nextPoint.localPosition) / 2;

            _pathPoints.Add(halfway);
        }

        //Delete all path markers
        for (int i = 1; i <= 10; i++)
        {
            // DestroyImmediate removes the markers at once; their positions are already copied
            // into _pathPoints.
            GameObject.DestroyImmediate(_gameObject.transform.FindChild(i.ToString()).gameObject);
        }

        _stars = new List<PatienceStar>();
        //find our stars
        for (int i = 1; i <= 5; i++)
        {
            Transform starHolder = _gameObject.transform.FindChild("star" + i.ToString());
            GMSprite starSprite = starHolder.gameObject.GetComponent<GMSprite>();

            PatienceStar newStar = new PatienceStar(starSprite);
            // Stars start on the even path points 2, 4, 6, 8 and 10, each a marker position rather
            // than a midpoint.
            newStar._targetPoint = i * 2;

            //Apply the new target
            if (newStar._targetPoint >= _pathPoints.Count)
                newStar._targetPoint -= _pathPoints.Count;
            //Start at the starter's position
            newStar.SetPosition(_pathPoints[newStar._targetPoint]);

            _stars.Add(newStar);

            newStar._sprite.SetVisible(false);
        }

        // The color sprite IDs are looked up once on the first star and then applied to every star
        // with that star's own collection.
        _redStar = _stars[0]._sprite.GetSpriteIdByName("red_star");
        _yellowStar = _stars[0]._sprite.GetSpriteIdByName("yellow star");
        _greenStar = _stars[0]._sprite.GetSpriteIdByName("green star");
        _blueStar = _stars[0]._sprite.GetSpriteIdByName("blue star");
    }

    public void SetDecayRate(float decay)
    {
        _decayRate = decay;
        _decayTimer = decay;
    }

    public void SetDecayAdjustment(float val)
    {
        _decayAdjustment = val;
	   
        int newSprite = _yellowStar;
        // Stars are recolored only when the speed actually changes. Going from +5 to +3 keeps them
        // green, while going from 0 to +5 turns them from yellow to green at 0.4 times the base
        // speed.
        float originalSpeed = _rotateSpeed;

	    if (_decayAdjustment == 0)
	    {
		    _rotateSpeed = GlobalVariables.PATIENCE_SPEED;
	    }
	    else if (_decayAdjustment > 0)
	    {
		    _rotateSpeed = GlobalVariables.PATIENCE_SPEED * .4f;
		    newSprite = _greenStar;
	    }
	    else if (_decayAdjustment < 0)
	    {
		    _rotateSpeed = GlobalVariables.PATIENCE_SPEED * 1.6f;
		    newSprite = _redStar;
	    }

        if (originalSpeed != _rotateSpeed)
        {
            for (int i = 0; i < _stars.Count; i++)
            {
                _stars[i]._sprite.SwitchCollectionAndSprite(_stars[i]._sprite.Collection, newSprite);
            }
        }
    }

    public void FreezeHalo()
    {
        _disableDecrementing = true;
        SetDecayAdjustment(_decayAdjustment);
        // Zero speed makes UpdateRotations return early and makes SetPatience give stars a
        // near-endless path time, so the stars hold still while frozen.
        _rotateSpeed = 0;
        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i]._sprite.SwitchCollectionAndSprite(_stars[i]._sprite.Collection, _blueStar);
        }
    }

    public void UnFreezeHalo()
    {
        _disableDecrementing = false;
        // Unfreezing uses the base speed and yellow whatever _decayAdjustment is; SetPatience then
        // restarts each visible star's segment at that speed.
        _rotateSpeed = GlobalVariables.PATIENCE_SPEED;
        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i]._sprite.SwitchCollectionAndSprite(_stars[i]._sprite.Collection, _yellowStar);
        }

        SetPatience(_patience);
    }

    public void IncrementPatience(int val = 1)
    {
        _patience += val;
        SetPatience(_patience);

        _decayTimer = _decayRate + _decayAdjustment;
    }

    public void DecrementPatience()
    {
        // While frozen, a decrement only restarts the countdown and leaves patience unchanged.
        if (_disableDecrementing)
        {
            _decayTimer = _decayRate + _decayAdjustment;
            return;
        }

        _patience--;

        if (_patience < 0)
            _patience = 0;

        SetPatience(_patience);

        _decayTimer = _decayRate + _decayAdjustment;

        if (_patience <= 0)
        {
            if (_emptyPatienceEvent != null)
                _emptyPatienceEvent();
        }
    }

    /// <summary>
    /// Same as DecrementPatience but ignores _disableDecrementing, so it lowers patience even while
    /// frozen.
    /// </summary>
    public void CheatDecrementPatience()
    {
        _patience--;

        if (_patience < 0)
            _patience = 0;

        SetPatience(_patience);

        _decayTimer = _decayRate + _decayAdjustment;

        if (_patience <= 0)
        {
            if (_emptyPatienceEvent != null)
                _emptyPatienceEvent();
        }
    }

    public void RandomizeDecayTimer()
    {
        // Floor gives a whole-number start, e.g. rate 30 and Random.value 0.42 give 12;
        // _decayAdjustment is not added here.
        _decayTimer = Mathf.Floor(UnityEngine.Random.value * _decayRate);
    }

    public void ResetDecayTimer()
    {
        _decayTimer = _decayRate + _decayAdjustment;
    }

	public void RandomWhackPatience(float min, float max)
	{
		float range = max - min;
        float rangedValue = UnityEngine.Random.value * range;

        // Replaces the decay rate with a random value between min and max, then starts the timer
        // at a random fraction of that rate.
        _decayRate = (min + rangedValue);

        _decayTimer = UnityEngine.Random.value * _decayRate;
	}

    public void Hide()
    {
        _gameObject.SetActive(false);
    }

    public void Show()
    {
        // Prevents show from being spammed
        if (_gameObject.activeSelf)
            return;

        // While hidden, Show leaves the halo inactive.
        if (!_hideStars)
        {
            _gameObject.active = true;
            SetPatience(_patience);
        }
    }

    public void SetPatience(int patienceCount)
    {
        // Every call restarts the decay countdown, including calls from IncrementPatience and
        // UnFreezeHalo.
        _decayTimer = _decayRate + _decayAdjustment;

        _patience = patienceCount;

        if (_patience > _stars.Count)
            _patience = _stars.Count;

        if (_hideStars)
            return;

        List<PatienceStar> shownStars = new List<PatienceStar>();
        for (int i = 0; i < _stars.Count; i++)
        {
            bool hide = i >= _patience;

            _stars[i]._sprite.SetVisible(!hide);

            if (!hide)
            {
                shownStars.Add(_stars[i]);
            }
        }

        // Zero patience leaves all stars hidden and skips spacing, which would otherwise divide by
        // zero visible stars.
        if (_patience == 0)
            return;

        //update star positions
        _starDistance = _pathPoints.Count / shownStars.Count;

        // Spacing uses integer division. With 20 points and 3 stars the gap is 6, so a first star
        // targeting 7 moves to 8, and the others follow at 14 and 20, which wraps to 0.
        int prevTarget = 0;

        for (int i = 0; i < shownStars.Count; i++)
        {
            PatienceStar star = shownStars[i];

            //Set target point
            if (i == 0)
                star._targetPoint = star._targetPoint + 1;
            else
                star._targetPoint = prevTarget + (int)_starDistance;

            //Apply the new target
            if (star._targetPoint >= _pathPoints.Count)
                star._targetPoint -= _pathPoints.Count;

            prevTarget = star._targetPoint;

            //new path
            star._targetPosition = _pathPoints[star._targetPoint];
            // A zeroed timer puts the star back on the point before its target, so it restarts
            // that segment.
            star._timer = 0;

            int startIndex = star._targetPoint - 1;
            if (startIndex < 0)
                startIndex += _pathPoints.Count;

            star._startPosition = _pathPoints[startIndex];

            if (_rotateSpeed != 0)
                star._pathTime = Vector3.Distance(star._startPosition, star._targetPosition) / _rotateSpeed;
            else
                star._pathTime = 999999;
        }
    }

    public void Update(float delta)
    {
        if (!_hideStars)
            UpdateRotations(delta);

        // Decay runs even while the stars are hidden, because only the rotation step checks
        // _hideStars.
        _decayTimer -= delta;

        if (_decayTimer <= 0)
        {
            _decayTimer = _decayRate + _decayAdjustment;
            // DecrementPatience restarts the timer as well, so each decrement begins a full
            // countdown.
            DecrementPatience();
        }
    }

    public void UpdateRotations(float delta)
    {
        if (_patience == 0)
            return;

        if (_gameObject.activeSelf == false)
            return;

        if (_rotateSpeed == 0)
            return;

        for (int i = 0; i < _stars.Count; i++)
        {
            PatienceStar star = _stars[i];

            if (i >= _patience)
            {
                star._sprite.SetVisible(false);
                continue;
            }


            bool end = star.Update(delta);

            // On arrival the star heads for the next path point from where it stands, so it keeps
            // moving around the loop one point at a time.
            if (end)
            {
                star._targetPoint += 1;

                if (star._targetPoint >= _pathPoints.Count)
                    star._targetPoint -= _pathPoints.Count;

                star._targetPosition = _pathPoints[star._targetPoint];
                star._startPosition = star._sprite.gameObject.transform.localPosition;
                star._timer = 0;
                star._pathTime = Vector3.Distance(star._startPosition, star._targetPosition) / _rotateSpeed;
            }
        }
    }

    #region Hidden
    /// <summary>
    /// Both true and false hide every star; after unhiding, none show until SetPatience runs again.
    /// </summary>
    public void SetHidden(bool hide)
    {
        _hideStars = hide;

        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i]._sprite.SetVisible(false);
        }
    }
    #endregion

    public void Destroy()
    {
        // Drops the listener, then each star frees its own sprite before the list is emptied.
        _emptyPatienceEvent = null;

        if (_stars != null)
        {
            for (int i = 0; i < _stars.Count; i++)
            {
                _stars[i].Destroy();
            }
            _stars.Clear();
        }
    }
}
