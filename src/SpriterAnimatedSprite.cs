/*
 * Plays a frame-based cut-out animation by driving a pool of GMSprite parts under one root
 * GameObject. Setup takes shared parsed data from the animation manager and creates one hidden
 * part per sprite slot. Play, PlayRandomFrame, ForcePlay or PlayThenLoop choose a clip and call
 * SetupFrame, which places each part for that frame and records tween start and end values. Update
 * must run every tick: it counts down the frame's duration, lets UpdateTweening move parts toward
 * the next frame, and when time runs out advances, loops or stops, firing the completion delegate
 * at the end of a clip. Clip and frame data are shared with every sprite loaded under the same
 * name, so edits to them reach all of those sprites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriterAnimatedSprite
{
	public GameObject _gameObject;
	public bool _loop = true;
	public bool _play = true;
	private string _collectionDirectoryName = "collectionDirectoryName";
	private string _collectionName = "collectionName";
	/// <summary>
	/// Pool of parts, one per sprite slot; part i shows the i-th sprite of the current frame.
	/// </summary>
	public List<GMSprite> _spriteParts;
	public SpriterAnimation _spriterAnimation;
	/// <summary>
	/// Called by AnimationEnded when the last frame of a clip runs out, before the loop or stop
	/// decision; PlayThenLoop installs PlayNextAnimation here.
	/// </summary>
	public AnimationCompleteDelegate animationCompleteDelegate;
	private SpriterAnimationData _currentAnimationData;
	private string _currentClip = string.Empty;//action name
	private string _loopClip = string.Empty;//action name
	private int _currentFrame;
	private float _duration;//current frame duration
	private float _setDuration;//current frame full duration
	/// <summary>
	/// Scratch vector reused by UpdateSpritePart for each part's scale.
	/// </summary>
	private Vector3 _scale = new Vector3(1.0f, 1.0f, 1.0f);
	private tk2dSpriteCollectionData _spriteCollectionData;
	/// <summary>
	/// Start and end position and angle for each part, toward the next frame; _usable marks parts
	/// that have a match in that frame.
	/// </summary>
	private Dictionary<GMSprite, SpriterTweenData> _tweenData;
	private bool _needsTweening = false;
	private float _tweenDuration = 0.0f;
	private float _tweenTime = 0.0f;
	/// <summary>
	/// Target interval between tween steps, in seconds; SetupFrame adjusts it so a frame's duration
	/// splits into a whole number of steps.
	/// </summary>
	public const float TWEEN_DURATION = 0.03333f;
	
	//spriterName -> name of actual spriter (sa1_vin, etc.)
	//collectionName -> actual spriteCollection associated with this (spriteLoader_Neutral, etc.)
	public delegate void AnimationCompleteDelegate();
	/// <summary>
	/// Uses the same name for both the animation data and the sprite collection.
	/// </summary>
	public SpriterAnimatedSprite(string spriterName)
	{
		Setup(spriterName, spriterName);
	}
	
	public SpriterAnimatedSprite(string spriterName, string collectionName)
	{
		Setup(spriterName, collectionName);
	}
	
	/// <summary>
	/// Reuses the root GameObject if one exists, fetches or loads the shared parsed data, then
	/// builds _spriteCount hidden parts. _spriteCount is the largest number of sprites in any
	/// frame, so every frame has enough parts. The collection data prefab is read from
	/// SpriteCollections/Characters/&lt;collection&gt;_Data/data.
	/// </summary>
	public void Setup(string spriterName, string collectionName)
	{
		if(_gameObject == null)
		{
			_gameObject = new GameObject();
			_gameObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		_gameObject.name = collectionName;
		_collectionName = collectionName;
		
		//setup data before texture load
		_spriterAnimation = Singleton.GetInstance()._spriterAnimationManager.GetSpriterAnimation(spriterName, _collectionName);
		Assertion.AssertNotNull(_spriterAnimation, "animData: " + spriterName);
		_collectionDirectoryName = "SpriteCollections/Characters/" + _collectionName;
		
		if(_spriteParts == null)
		{
			_spriteParts = new List<GMSprite>();
		}
		
		_spriteParts.Clear();
		
		//instantiate sprites
		GameObject collectionDataPrefab = PrefabManager.GetInstance().GetPrefab(_collectionDirectoryName + "_Data/data");
		_spriteCollectionData = collectionDataPrefab.GetComponent<tk2dSpriteCollectionData>();
		//setup position data
	
		_tweenData = new Dictionary<GMSprite, SpriterTweenData>();
		
		for(int i = 0; i < _spriterAnimation._spriteCount; i++)
		{
			GameObject tempPart = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMSprite"));
			GMSprite newPart = tempPart.GetComponent<GMSprite>();
			tempPart.name = spriterName + "_" + i;
			newPart.SetParent(_gameObject);
			_spriteParts.Add(newPart);
			// Parts stay hidden until a frame calls UpdateSpritePart for them.
			newPart.SetVisible(false);
			SpriterTweenData newTween = new SpriterTweenData();
			_tweenData.Add(newPart, newTween);
		}
		
		_loop = true;
	}
	
	public void SetParent(GameObject parent)
	{
		_gameObject.transform.parent = parent.transform;
	}
	
	
	/// <summary>
	/// Destroys each part's GameObject, walking backward so RemoveAt does not shift items still to
	/// visit; the root GameObject is left in place.
	/// </summary>
	public void CleanSpriter()
	{
		if(_spriteParts != null)
		{
			int count = _spriteParts.Count;
			for(int i = count - 1; i >= 0; i--)
			{
				GMSprite part = _spriteParts[i];
				_spriteParts.RemoveAt(i);
				GameObject.DestroyImmediate(part.GetGameObject());
				part = null;
			}
		}
		
		_spriteParts.Clear();
		_spriteCollectionData = null;//not sure if needed
		
		_tweenData.Clear();
	}
	
	/// <summary>
	/// Sets z on every part's local position and leaves x and y unchanged.
	/// </summary>
	public void SetSpriteZ(float z)
	{
		for(int i = 0; i < _spriteParts.Count; i++)
		{
			Vector3 localPos = _spriteParts[i].GetGameObject().transform.localPosition;
			localPos.z = z;
			_spriteParts[i].GetGameObject().transform.localPosition = localPos;
		}
	}
	
	/// <summary>
	/// Does nothing when clipName is already the current clip, even after Stop, so calling it every
	/// tick does not restart the clip; ForcePlay restarts it. Unknown names are logged and ignored.
	/// </summary>
	public void Play(string clipName, bool loop = true)//set loop TRUE for stand1 and stand2!!!!
	{
		if(_currentClip == clipName)
		{
			return;
		}

		if(_spriterAnimation._animations.ContainsKey(clipName) == false)
		{
			Debug.Log("Spriter does not contain animation: " + clipName);
			return;
		}
		
		_currentClip = clipName;
		
		_currentAnimationData = _spriterAnimation.GetAnimData(clipName);
		
		SetupFrame(0);
		_play = true;
		_loop = loop;
	}
	
	/// <summary>
	/// Same as Play, but starts at a random frame; Random.Range with int bounds excludes the upper
	/// bound, so a 5-frame clip starts somewhere from 0 to 4.
	/// </summary>
	public void PlayRandomFrame(string clipName, bool loop = true)//set loop TRUE for stand1 and stand2!!!!
	{
		if(_currentClip == clipName)
		{
			return;
		}
		
		if(_spriterAnimation._animations.ContainsKey(clipName) == false)
		{
			Debug.Log("Spriter does not contain animation: " + clipName);
			return;
		}
		
		_currentClip = clipName;
		_currentAnimationData = _spriterAnimation.GetAnimData(clipName);
		
		int randomFrame = UnityEngine.Random.Range(0, _currentAnimationData._frames.Count);
		
		SetupFrame(randomFrame);
		_play = true;
		_loop = loop;
	}
	
	/// <summary>
	/// Unlike Play, restarts from frame 0 even when clipName is already playing.
	/// </summary>
	public void ForcePlay(string clipName, bool loop = true)//set loop TRUE for stand1 and stand2!!!!
	{
		if(_spriterAnimation._animations.ContainsKey(clipName) == false)
		{
			Debug.Log("Spriter does not contain animation: " + clipName);
			return;
		}
		
		_currentClip = clipName;
		_currentAnimationData = _spriterAnimation.GetAnimData(clipName);
		
		SetupFrame(0);
		_play = true;
		_loop = loop;
	}
	
	/// <summary>
	/// Plays firstclip once, then switches to loopclip and loops it. Both names are checked before
	/// anything changes. Any delegate already set is replaced.
	/// </summary>
	public void PlayThenLoop(string firstclip, string loopclip)
	{
		if(_spriterAnimation._animations.ContainsKey(firstclip) == false || _spriterAnimation._animations.ContainsKey(loopclip) == false)
		{
			Debug.Log("Spriter does not contain animation: " + firstclip + " or " + loopclip);
			return;
		}
		
		_currentClip = firstclip;
		_loopClip = loopclip;
		
		_currentAnimationData = _spriterAnimation.GetAnimData(firstclip);
		
		SetupFrame(0);
		_play = true;
		_loop = false;
		
		animationCompleteDelegate = new AnimationCompleteDelegate(PlayNextAnimation);
	}
	
	/// <summary>
	/// Runs from AnimationEnded inside Update. ForcePlay sets _loop to true before Update checks
	/// it, so Update resets to frame 0 and shows the looping clip instead of stopping. The delegate
	/// is cleared so it fires only once.
	/// </summary>
	public void PlayNextAnimation()
	{
		ForcePlay(_loopClip, true);
		animationCompleteDelegate = null;
	}
	
	public void Stop()
	{
		_play = false;
	}
	
	/// <summary>
	/// Shows frame frameNumber of the current clip and prepares tweening toward the following
	/// frame, which wraps to frame 0 after the last even when the clip does not loop. An
	/// out-of-range number is logged and leaves durations and parts as they were, though
	/// _currentFrame already holds it.
	/// </summary>
	public void SetupFrame(int frameNumber)
	{
		_currentFrame = frameNumber;
		
		if(frameNumber >= _currentAnimationData._frames.Count)
		{
			Debug.Log("Problem: SetupFrame() name:" + _currentAnimationData._animName + " - frameNumber " + frameNumber + " > currentAnimationData._frames " + _currentAnimationData._frames.Count);
			return;
		}
		
		_setDuration = _currentAnimationData._frames[_currentFrame]._duration;
		_duration = _setDuration;

		SpriterFrameData currentDataFrame = _spriterAnimation.GetFrameData(_currentAnimationData._frames[_currentFrame]._frameName);
		int partLength = currentDataFrame._frameSprites.Count;
		
		//setup tweening
		//NOTE: TWEEN_DURATION must be less than or equal to update loop time - I'm using 30 update loop updates per second

		_needsTweening = GlobalVariables.ALLOW_TWEENING && _duration > TWEEN_DURATION;
		// Splits the frame into a whole number of equal steps near TWEEN_DURATION: 0.1 s gives 0.1
		// / 0.03333 ≈ 3, so steps of about 0.0333 s; 0.05 s gives ≈1.5, which rounds to 2, so
		// steps of 0.025 s. The result is only used when tweening, and then the ratio is above 1
		// and rounds to at least 1.
		_tweenDuration = _duration / Mathf.RoundToInt(_duration / TWEEN_DURATION);
		_tweenTime = _tweenDuration;
		
		SpriterFrameData nextDataFrame = null;
		if(_needsTweening)
		{
			if(_currentFrame + 1 < _currentAnimationData._frames.Count)
			{
				nextDataFrame = _spriterAnimation.GetFrameData(_currentAnimationData._frames[_currentFrame + 1]._frameName);
			}
			else
			{
				nextDataFrame = _spriterAnimation.GetFrameData(_currentAnimationData._frames[0]._frameName);
			}
		}
		
		bool hasNext = _needsTweening && (nextDataFrame != null);

		for(int i = 0; i < _spriteParts.Count; i++)
		{
			// Every part is first marked unusable, so a part only moves if
			// CheckIfHasSpriteFrameData finds its match in the next frame.
			SpriterTweenData tweenData = _tweenData[_spriteParts[i]];
			tweenData._usable = false;
			_tweenData[_spriteParts[i]] = tweenData;
			// Parts beyond this frame's sprite count are hidden.
			if(i >= partLength)
			{
				_spriteParts[i].SetVisible(false);
				continue;
			}

			UpdateSpritePart(i, currentDataFrame._frameSprites[i]);
			
			if(hasNext)
			{
				CheckIfHasSpriteFrameData(currentDataFrame._frameSprites[i], nextDataFrame, _spriteParts[i]);
			}
		}
	}
	
	/// <summary>
	/// Pairs a sprite with the first sprite in the next frame that has the same collection sprite
	/// ID and the same _index, its 1-based position in the frame node, then stores start and end x,
	/// y and angle. With no match the part keeps _usable false and holds still during the frame.
	/// </summary>
	public void CheckIfHasSpriteFrameData(SpriterFrameSpriteData current, SpriterFrameData nextFrameData, GMSprite sprite)
	{
		int currentspriteid = Singleton.GetInstance()._spriterAnimationManager.GetSpriteID(_collectionName, current._image);
		
		for(int i = 0; i < nextFrameData._frameSprites.Count; i++)
		{
			int nextspriteid = Singleton.GetInstance()._spriterAnimationManager.GetSpriteID(_collectionName, nextFrameData._frameSprites[i]._image);
			if(currentspriteid == nextspriteid && current._index == nextFrameData._frameSprites[i]._index)
			{
				SpriterTweenData tweenData = _tweenData[sprite];
				tweenData._usable = true;
				tweenData._endAngle = nextFrameData._frameSprites[i]._angle;
				tweenData._endX = nextFrameData._frameSprites[i]._x;
				tweenData._endY = nextFrameData._frameSprites[i]._y;
				tweenData._startAngle = current._angle;
				tweenData._startX = current._x;
				tweenData._startY = current._y;
				_tweenData[sprite] = tweenData;
				break;
			}
		}
	}
	
	/// <summary>
	/// Out-of-range indexes are ignored. Places one part from a frame's sprite data: image, alpha,
	/// position, scale with flips, then rotation.
	/// </summary>
	public void UpdateSpritePart(int spriteIdx, SpriterFrameSpriteData frameSprite)
	{
		if(spriteIdx >= _spriteParts.Count || spriteIdx < 0)
		{
			return;
		}
		
		GMSprite spriteObject = _spriteParts[spriteIdx];
	
		int spriteID = Singleton.GetInstance()._spriterAnimationManager.GetSpriteID(_collectionName, frameSprite._image);
		
		spriteObject.SetVisible(true);
		
		spriteObject.SetAnimationDetailsQuick(_spriteCollectionData, spriteID);
		spriteObject.SetAlpha(frameSprite._alpha);//0.0 - 1.0
		// Each later part gets a slightly lower z, for example part 3 at -0.0003, which fixes the
		// order of parts by index.
		spriteObject.SetLocalPosition(frameSprite._x, frameSprite._y, -0.0001f * spriteIdx);
		
		//do x and y flip here so that we don't impact the rotation values
		_scale.x = frameSprite._scaleX;
		_scale.y = frameSprite._scaleY;
		_scale.z = 1.0f;
		
		// _xflip is nonzero both for flips read from the file and for negative widths, which the
		// manager marks with -1; either way the scale sign is inverted.
		if(frameSprite._xflip != 0)
		{
			_scale.x *= -1.0f;
		}
		
		if(frameSprite._yflip != 0)
		{
			_scale.y *= -1.0f;
		}

		spriteObject.SetScale(_scale.x, _scale.y, _scale.z);
		spriteObject.SetRotation(frameSprite._angle);
	}
	
	/// <summary>
	/// Returns early when there is no clip name, the root is inactive, or playback is stopped. Time
	/// left in the frame is reduced by deltaTime, and once it drops below zero the next frame is
	/// shown. Only one frame is advanced per call, however large the delta.
	/// </summary>
	public void Update()
	{
		//temp hack
		if(_currentAnimationData._animName == null)
		{
			return;
		}
		
		if(_gameObject.active == false)
		{
			return;
		}
		
		if(_play == false)
		{
			return;
		}

		float delta = Time.deltaTime;
		
		_duration -= delta;
		
		// Tweening runs before the frame switch, so it still uses the ending frame's start and end
		// values.
		UpdateTweening(delta);
		
		if(_duration < 0)
		{
			_currentFrame++;
			
			if(_currentFrame >= _currentAnimationData._frames.Count)
			{
				// The completion delegate runs before _loop is read, so it can change _loop or the
				// clip, as PlayNextAnimation does.
				AnimationEnded();
				if(_loop == true)
				{
					_currentFrame = 0;
				}
				else
				{
					Stop();
					return;
				}
			}
			
			SetupFrame(_currentFrame);
		}
	}
	
	/// <summary>
	/// Every _tweenDuration seconds, moves each usable part along a straight line from its start to
	/// its end values by the fraction of the frame elapsed. Example: _setDuration 0.1 and _duration
	/// 0.04 give a factor of 0.6, so an x going from 0 to 10 becomes 6.
	/// </summary>
	public void UpdateTweening(float delta)
	{
		if(_needsTweening)
		{
			_tweenTime -= delta;

			if(_tweenTime <= 0.0f)
			{
				_tweenTime = _tweenDuration;

				float factor = Mathf.Clamp(1.0f - (_duration / _setDuration), 0.0f, 1.0f);
				
				// At factor 1 the frame is over and SetupFrame will place the next frame, so no
				// step is applied.
				if(factor < 1.0f)
				{
					for(int i = 0; i < _spriteParts.Count; i++)
					{
						if(_tweenData[_spriteParts[i]]._usable)
						{
							SpriterTweenData tweenData = _tweenData[_spriteParts[i]];
							float newX = tweenData._startX + factor * (tweenData._endX - tweenData._startX);
							float newY = tweenData._startY + factor * (tweenData._endY - tweenData._startY);
							_spriteParts[i].SetLocalPosition(newX, newY, -0.0001f * i);

							//Angles are kind of funky, so handle it with more care - check for 0 crossing
							float angle = tweenData._startAngle;
							if(tweenData._startAngle == 0.0f && tweenData._endAngle != 0.0f)
							{
								if(tweenData._endAngle > 180.0f)
								{
									// Example: start 0, end 300 and factor 0.5 give 300 + 0.5 * 60
									// = 330, moving from 360 down toward 300.
									angle = tweenData._endAngle + (1.0f - factor) * (360.0f - tweenData._endAngle);
								}
								else
								{
									angle = factor * tweenData._endAngle;
								}	
							}
							else if(tweenData._startAngle != 0.0f && tweenData._endAngle == 0.0f)
							{
								if(tweenData._startAngle > 180.0f)
								{
									// Example: start 350, end 0 and factor 0.5 give 350 + 0.5 * 10
									// = 355, heading toward 360.
									angle = tweenData._startAngle + factor * (360.0f - tweenData._startAngle);
								}
								else
								{
									angle = (1.0f - factor) * tweenData._startAngle;
								}
							}
							if(angle > 360)
							{
								angle = angle - 360;
							}
							_spriteParts[i].SetRotation(angle);
						}
					}
				}
			}
		}
	}
	
	public void AnimationEnded()
	{
		if(animationCompleteDelegate != null)
		{
			animationCompleteDelegate();
		}
	}
		
	//Utilities
	public void SetPosition(float pixelX, float pixelY)
	{
		Vector3 pos = ScreenUtils.ScreenToWorld(pixelX, pixelY);
		
		pos.z = _gameObject.transform.localPosition.z;
		
		_gameObject.transform.localPosition = pos;
	}
	
	public void SetPosition(Vector2 screenpos)
	{
		SetPosition(screenpos.x, screenpos.y);
	}
	
	public Vector2 GetPosition()
	{
		Vector2 screenPos = ScreenUtils.WorldToScreen(_gameObject.transform.localPosition);
		return screenPos;
	}
	
	public void SetAlpha(float alpha)
	{
		for(int i = 0; i < _spriteParts.Count; i++)
		{
			_spriteParts[i].SetAlpha(alpha);
		}
	}
	
	/// <summary>
	/// Activates or deactivates the root GameObject; Update does nothing while it is inactive.
	/// </summary>
	public void SetVisible(bool visible)
	{
		_gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Multiplies every frame duration of clipname by one random factor between min and max; for
	/// example, 1.5 turns 0.2 s into 0.3 s. The frames belong to the shared data from the manager,
	/// so the change reaches every sprite using this animation, and repeated calls compound. Only
	/// frames set up afterwards use the new durations.
	/// </summary>
	public void RandomizeCurrentFrameTiming(string clipname, float min = 1.0f, float max = 2.0f)
	{
		float pick = min + UnityEngine.Random.value * (max - min);
		SpriterAnimationData cleandata = _spriterAnimation.GetAnimData(clipname);
		
		for(int i = 0; i < cleandata._frames.Count; i++)
		{
			SpriterFrameAnim frame = cleandata._frames[i];
            frame._duration *= pick;
			cleandata._frames[i] = frame;
		}
	}
	
	/// <summary>
	/// Measures the screen-space distance between (x, y) and the root's world position; a point
	/// exactly at distance counts as a hit.
	/// </summary>
	public bool HitTest(float x, float y, float distance = 25.0f)//in pixels probably
	{
		Vector2 screenPos = ScreenUtils.WorldToScreen(_gameObject.transform.position);
		float dist = Vector2.Distance(screenPos, new Vector2(x, y));
		return dist <= distance;
	}
}
