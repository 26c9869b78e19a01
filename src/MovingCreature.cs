/*
 * A creature that crosses the screen along one of several paths set by child transforms, and can
 * be hit so that a cage drops on it. Awake collects the paths, then SetupSpriter must build the
 * sprite, mover, hit box, shadow and cage before StartRandomMovement can run. While it plays,
 * Update advances the animation and hides the creature when the mover stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingCreature : MonoBehaviour
{
	private bool _play;
	private string _animationName = string.Empty;

	private SpriterAnimatedSprite _spriter;
	private GMSprite _shadow;

	private MoveableEntity _moveEntity;

	private List<MovingCreaturePath> _paths;
	private int _lastPathIndex;

	private GmBox _hitBox;
	private Vector2 _creatureSize;
	private Vector2 _creaturePosition;
	private float _direction = 1f;

	private Cage _cage;

	private void Awake()
	{
		_paths = new List<MovingCreaturePath>();
		_play = false;
		// Path division
		for(int i=1; i<10; i++)
		{
			string pointTag = "point_" + i;
			Transform t1 = this.gameObject.transform.FindChild(pointTag + "a");
			Transform t2 = this.gameObject.transform.FindChild(pointTag + "b");
			if(t1 == null || t2 == null)
			{
				break;
			}
			MovingCreaturePath s = new MovingCreaturePath(i, t1, t2);
			if(s._useable)
				_paths.Add( s);
		}
		if(_paths.Count == 0)
		{
			Debug.LogError("Problem loading paths");
		}
	}

	public void SetupSpriter(string spriteName, string collectionName, float speed)
	{
		_spriter = new SpriterAnimatedSprite(spriteName, collectionName);
		_spriter.SetParent(this.gameObject);
		_moveEntity = _spriter._gameObject.AddComponent<MoveableEntity>();
		_moveEntity._speed = speed;
		_moveEntity.SetPosition(GlobalVariables.SCREENWIDTH + 50f, 0f);
		_creatureSize = new Vector2(60f * GlobalVariables.SCALE_X,90f*GlobalVariables.SCALE_Y);
		// SetupHitBox reads _moveEntity, so it must come after the mover is created above.
		SetupHitBox(_creatureSize.x, _creatureSize.y);

		GameObject shadow = new GameObject();
		shadow.transform.parent = _spriter._gameObject.transform;
		shadow.name = "shadow";
		shadow.transform.localPosition = new Vector3(0f, -0.01f, 0.1f);
		_shadow = shadow.AddComponent<GMSprite>();
		_shadow.SetSpriteDetails("SpriteCollections/UI/hud", 0);
		int spriteId = _shadow.GetSpriteIdByName("shadow");
		_shadow.SwitchCollectionAndSprite(_shadow.Collection, spriteId);

		GameObject c = new GameObject();
		c.transform.parent = this.gameObject.transform;
		c.transform.localPosition = Vector3.zero;
		GMSprite gm = c.AddComponent<GMSprite>();
		gm.SetSpriteDetails("SpriteCollections/UI/particles", "cage");
		_cage = c.AddComponent<Cage>();

		// In town 4 the sprite's facing is mirrored on every path.
		if(LevelManager.GetInstance()._townID == 4)
		{
			_direction = -1f;
		}
	}

	public void SetAnimation(string animationName)
	{
		_animationName = animationName;
	}

	public void PlayAnimation(string animation)
	{
		if(_spriter != null)
		{
			_spriter.ForcePlay(animation, true);
		}
	}

	public void StopAnimation()
	{
		if(_spriter != null)
		{
			_spriter.Stop();
		}
	}

	public void StartRandomMovement()
	{
		if(_moveEntity.IsMoving() == true)
			return;
		if(_paths.Count == 0)
		{
			Debug.LogWarning("Move Creature path is empty!");
			return;
		}
		// Picks a random index. For example, Random.value 0.37 gives 37, and with 3 paths 37 % 3 =
		// 1.
		int pathIndex = (int)(Random.value*100f)%_paths.Count;
		MovingCreaturePath path = _paths[pathIndex];
		if(pathIndex == _lastPathIndex)
		{
			pathIndex += 1;
			if(pathIndex >= _paths.Count)
				pathIndex = 0;
		}
		_lastPathIndex = pathIndex;
		Vector3 po1 = path._point1;
		Vector3 po2 = path._point2;
		// Even indices run the path backwards, from point 2 to point 1.
		if(pathIndex%2 == 0)
		{
			po1 = path._point2;
			po2 = path._point1;
		}
		_moveEntity.SetExactPosition(po1);
		ScreenUtils.AdjustLayering(_moveEntity.gameObject);
		Vector2 finalPos = ScreenUtils.WorldToScreen(po2);
		_moveEntity.GoStraightToPoint(finalPos.x, finalPos.y);

		_play = true;
		_spriter.SetVisible(true);
		PlayAnimation(_animationName);
		Vector3 scale = _spriter._gameObject.transform.localScale;
		// scale.x starts as _direction and is negated when travelling toward smaller x. For
		// example, _direction 1 with po1.x 5 and po2.x 2 gives -1.
		scale.x = 1f*_direction;
		if(po1.x > po2.x)
		{
			scale.x *= -1f;
		}
		_spriter._gameObject.transform.localScale = scale;
	}
	
	private void Update()
	{
		if(_play)
		{
			_spriter.Update();
			// If the mover stops on its own, the creature has reached the end of its path, so it
			// is stopped without a cage and hidden.
			if(_moveEntity.IsMoving() == false)
			{
				StopMoving(false);
			}
		}
	}

	public void StopMoving(bool wasHit)
	{
		// Cage.ShowAt decides whether a hit counts. If it returns false, the creature keeps moving
		// and playing.
		bool showCage = true;
		if(wasHit == true)
		{
			showCage = _cage.ShowAt(_moveEntity.gameObject.transform.position);
		}
		if(showCage == true)
		{
			_play = false;
			_moveEntity.Stop();
			StopAnimation();
			if(wasHit == true)
			{
				// After a hit, the sprite is hidden only when the cage reports that it has
				// dropped.
				_cage._cageDroppedEvent = new Cage.CageDroppedEvent(Hide);
			}
			else
			{
				Hide();
			}
		}
	}

	public void Hide()
	{
		_spriter.SetVisible(false);
	}

	public bool HitTest(float x, float y)
	{
		if(!_play)
			return false;
		// On every test the box is rebuilt around the mover's current position, raised by 10
		// units.
		_creaturePosition = _moveEntity._position;
		_creaturePosition.y += 10f;
		_hitBox.UpdateGmBox(_creaturePosition, new Vector2(_creatureSize.x, _creatureSize.y));
		return _hitBox.HitTest(x, y);
	}

	public void SetupHitBox(float sizeX, float sizeY)
	{
		if(_hitBox == null)
		{
			_hitBox = new GmBox(Vector2.zero, new Vector2(sizeX, sizeY));
		}
		else
		{
			_hitBox.UpdateGmBox(Vector2.zero, new Vector2(sizeX, sizeY));
		}
		_hitBox.SetHitIncrease(1f);
		_hitBox.SetBottomPosition(_moveEntity._position);
	}

	public void Destroy()
	{
		if(_paths != null)
			_paths.Clear();
		_spriter = null;
		_moveEntity = null;
	}
}
