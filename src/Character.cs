using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for a character in a game level. This class contains lots
/// of methods for selecting and controlling the character.
/// </summary>
public class Character
{

    public MoveableEntity _moveEntity;
    public GameObject _gameObject;
    public GmBox _hitBox;
    public float _movementSpeed = 100;
    public float _rotation;
    public SpriterAnimatedSprite _spriterAnimation;
    public Dictionary<Direction, String> _directionAnimations = new Dictionary<Direction, string>();
    public string _ID;
    public bool _paused;
    public bool _allowLog = false;

    private GMSprite _shadow;


    public Character()
    {
        _gameObject = new GameObject();
        _gameObject.name = "empty character";
    }
    /// <summary>
    /// Constructor. This constructor takes in the character spriter id so
    /// when initialized from the helper class, it can get the spriter file name.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="objName">Object name.</param>
    public Character(string id, string objName)
    {
        _ID = id;
        _gameObject = new GameObject();

        // An empty object name falls back to the id, so the game object is never left with an
        // empty name.
        if (objName.Length == 0)
        {
            _gameObject.name = _ID;
        }
        else
        {
            _gameObject.name = objName;
        }

        _spriterAnimation = new SpriterAnimatedSprite(id);
        _spriterAnimation.SetParent(_gameObject);
        CreateMoveEntity();

    }
    /// <summary>
    /// Constructor. This constructor takes in the character id, the spriter file name,
    /// and an optional game object name (if you want to change the character's game object name.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="spriter">Spriter.</param>
    /// <param name="objName">Object name.</param>
    public Character(string id, string spriter, string objName)
    {
        _ID = id;
        _gameObject = new GameObject();

        if (objName.Length == 0)
        {
            _gameObject.name = _ID;
        }
        else
        {
            _gameObject.name = objName;
        }
        
        // If spriter is empty then use the ID for it.
        if(spriter == string.Empty)
        {
            spriter = id;
        }

        _spriterAnimation = new SpriterAnimatedSprite(id, spriter);
        _spriterAnimation.SetParent(_gameObject);
        CreateMoveEntity();

    }
    /// <summary>
    /// Creates the move entity.
    /// </summary>
    public void CreateMoveEntity()
    {
        // The move entity calls UpdateAnimation whenever its direction changes, so the direction
        // map must be filled before the first direction update.
        _moveEntity = _gameObject.AddComponent<MoveableEntity>();
        _moveEntity._entityDirectionUpdated = UpdateAnimation;
        _moveEntity._speed = 100f;
        _moveEntity._withLayerAdjust = true;
        // Every character starts at (800, 800) until moved; the hit box below is placed from this
        // position.
        _moveEntity.SetPosition(800, 800);
        _moveEntity._checkDoor = true;

        // Set up the hit box
        SetupHitBox(80,110);

        SetAnimations();

        _paused = false;

        // Registers the character in the shared list on every construction, so a character built
        // twice is listed twice.
        Singleton.GetInstance()._allCharacters.Add(this);
    }
    /// <summary>
    /// Sets the animations.
    /// </summary>
    public void SetAnimations()
    {
        // Set the character's animation to the right animation
        _directionAnimations.Clear();
        // LEFT and RIGHT share one side-walk animation; UpdateAnimation mirrors it by flipping the
        // x scale, so both keys must stay present or the dictionary lookup there throws.
        _directionAnimations.Add(Direction.STOP, "idle");
        _directionAnimations.Add(Direction.DOWN, "walkfront");
        _directionAnimations.Add(Direction.UP, "walkback");
        _directionAnimations.Add(Direction.LEFT, "walkside");
        _directionAnimations.Add(Direction.RIGHT, "walkside");
    }

    public void SetupHitBox(float sizeX, float sizeY)
    {
        // Reuses the existing box when called again, so resizing keeps the same GmBox instance.
        if (_hitBox == null)
        {
            _hitBox = new GmBox(Vector2.zero, new Vector2(sizeX, sizeY));
        }
        else
        {
            _hitBox.UpdateGmBox(Vector2.zero, new Vector2(sizeX, sizeY));
        }

        // Set the box position to center it on the character
        _hitBox.SetBottomPosition(_moveEntity._position);

        _hitBox.SetHitIncrease(0.6f);
       
    }

    public void CreateShadow()
    {
        // Creates the shadow only once; later calls leave the existing one and its placement
        // untouched.
        if(_shadow == null)
        {
            GameObject shadowObj = new GameObject();
            shadowObj.transform.parent = _gameObject.transform;
            shadowObj.name = "shadow";
            // The positive z of 0.1 places the shadow behind the figure's sprite.
            shadowObj.transform.localPosition = new Vector3(0f, 0f, 0.1f);
            _shadow = shadowObj.AddComponent<GMSprite>();
            _shadow.SetSpriteDetails("SpriteCollections/UI/hud", 0);
            int spriteId = _shadow.GetSpriteIdByName("shadow");
            _shadow.SwitchCollectionAndSprite(_shadow.Collection, spriteId);
            


        }
    }

    public void HideShadow()
    {
        if (_shadow != null)
        {
            _shadow.SetVisible(false);
        }
    }

    public void ShowShadow()
    {
        if (_shadow != null)
        {
            _shadow.SetVisible(true);
        }
    }

    /// <summary>
    /// This function sets the shadow to the middle of the body.
    /// </summary>
    public void SetShadowOnWaist()
    {
        // Assumes CreateShadow ran first; with no shadow this throws rather than doing nothing
        // like HideShadow.
        _shadow.GetGameObject().transform.localPosition = new Vector3(0f, 0.03f, -0.2f);
        // Stretching y by 2.2 makes the shadow cover the body height instead of the footprint.
        _shadow.GetGameObject().transform.localScale = new Vector3(1f, 2.2f, 1f);

    }

    public void SetShadowOnFeet()
    {
        // Restores the values CreateShadow set, undoing SetShadowOnWaist.
        _shadow.GetGameObject().transform.localPosition = new Vector3(0f, 0f, 0.1f);
        _shadow.GetGameObject().transform.localScale = new Vector3(1f, 1f, 1f);
    }


    /// <summary>
    /// Updates the animation.
    /// </summary>
    public void UpdateAnimation()
    {
        // Throws if the entity reports a direction with no entry in _directionAnimations, so any
        // new Direction value needs a mapping in SetAnimations.
        _spriterAnimation.Play(_directionAnimations[_moveEntity._direction], true);

        // Resetting to the unflipped scale first means every direction starts from the same
        // facing; without it a LEFT after RIGHT would keep the mirrored scale.
        UndoFlip();

        // Flip the animation if the animation is moving in the opposite direction of the animation
        switch (_moveEntity._direction)
        {
            case Direction.UP:
                break;

            case Direction.DOWN:
                break;

            case Direction.RIGHT:
                TurnRight();
                break;

            case Direction.LEFT:
                TurnLeft();
                break;

            case Direction.STOP:
                break;
        }
    }

    /// <summary>
    /// Update this instance.
    /// This turns the character and updates the spriter animations
    /// </summary>
    public void Update()
    {
        // While paused, both animation playback and hit box tracking freeze.
        if (_paused)
        {
            return;
        }

        // Update Animations
        _spriterAnimation.Update();

        // Move the hitbox as well
        if (_moveEntity.IsMoving())
        {
            UpdateHitbox();
        }
    }

    public void TurnLeft()
    {
        // The character is currently moving right so we need to fip it
        if (_spriterAnimation._gameObject.transform.localScale.x < 0)
        {
            // Negative x scale counts as mirrored here; turning left restores the positive scale,
            // so calling it twice leaves the sprite unchanged.
            Vector3  newScale = _spriterAnimation._gameObject.transform.localScale;
            newScale.x *= -1;
            _spriterAnimation._gameObject.transform.localScale = newScale;
        }
    }

    public void TurnRight()
    {
        // The character is currently moving left so we need to fip it
        if (_spriterAnimation._gameObject.transform.localScale.x > 0)
        {
            Vector3 newScale = _spriterAnimation._gameObject.transform.localScale;
            newScale.x *= -1;
            _spriterAnimation._gameObject.transform.localScale = newScale;
        }
    }

    public void UndoFlip()
    {
        // The character is currently flipped so we need to flip it back
        if (_spriterAnimation._gameObject.transform.localScale.x < 0)
        {
            Vector3  newScale = _spriterAnimation._gameObject.transform.localScale;
            newScale.x *= -1;
            _spriterAnimation._gameObject.transform.localScale = newScale;
        }
    }
    /// <summary>
    /// Gos to point thru path.
    /// This moves the character to the desired screen point using
    /// the map path finding.
    /// </summary>
    /// <param name="screenX">Screen x.</param>
    /// <param name="screenY">Screen y.</param>
    public void GoToPointThruPath(float screenX, float screenY)
    {
        _moveEntity.SetPath(screenX, screenY);
    }

    /// <summary>
    /// Updates the path.
    /// </summary>
    /// <param name="x">The screen x coordinate.</param>
    /// <param name="y">The screen y coordinate.</param>
    public void UpdatePath(float x, float y)
    {
        // Coordinates are truncated toward zero, so 12.9 becomes 12.
        _moveEntity.UpdatePath((int) x, (int) y);
    }

    /// <summary>
    /// Gos to point.
    /// This moves the character to the desired screen point. 
    /// The character does not take in account objects in
    /// his way.
    /// </summary>
    /// <param name="screenX">Screen x.</param>
    /// <param name="screenY">Screen y.</param>
    public void GoToPoint(float screenX, float screenY)
    {
        _moveEntity.GoToPoint(screenX, screenY);
    }

    /// <summary>
    /// Gos to point.
    /// </summary>
    /// <param name="screenPos">Screen position.</param>
    public void GoToPoint(Vector2 screenPos)
    {
        _moveEntity.GoToPoint(screenPos);
    }

    /// <summary>
    /// Gos to random walkable position.
    /// This function sends the character to a random walkable
    /// point in a map.
    /// </summary>
    public void GoToRandomWalkable()
    {
        int randomWayPoint = LevelWaypointData.GetInstance().GetRandomWalkableWaypoint(_moveEntity._position);

        // A negative id means no walkable waypoint was found, and the character stays put.
        if (randomWayPoint >= 0)
        {
            Vector2 pos = Map.GetInstance().GetPositionFromID(randomWayPoint);
            GoToPointThruPath(pos.x, pos.y);
        }
    }

    public void GoToExit()
    {
        Vector2 exitPos = LevelWaypointData.GetInstance().GetExitPos();
        GoToPointThruPath(exitPos.x, exitPos.y);
    }

    public void UpdateHitbox()
    {
        // Set the box position to center it on the character
        _hitBox.SetBottomPosition(_moveEntity._position);
    }

    /// <summary>
    /// Checks hit.
    /// This function checks if the character was currently clicked.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public bool HitTest(float x, float y)
    {
        // Characters made with the parameterless constructor have no hit box and can never be
        // tapped.
        if (_hitBox == null)
        {
            return false;
        }
        return _hitBox.HitTest(x, y);
    }
 
    /// <summary>
    /// Plays the spriter animation.
    /// </summary>
    /// <param name="animation">Animation.</param>
    public void PlayAnimation(string animation, SpriterAnimatedSprite.AnimationCompleteDelegate animEvent = null, bool loop = true)
    {
        _spriterAnimation.Play(animation, loop);
        // The callback is replaced each call, so passing null clears any earlier completion
        // handler.
        _spriterAnimation.animationCompleteDelegate = animEvent;
    }

    public void ForcePlayAnimation(string animation, SpriterAnimatedSprite.AnimationCompleteDelegate animEvent = null, bool loop = true)
    {
        _spriterAnimation.ForcePlay(animation, loop);
        _spriterAnimation.animationCompleteDelegate = animEvent;

		// Updating at once makes the forced animation show this frame instead of the next one.
		_spriterAnimation.Update();
    }

    /// <summary>
    /// Rotates the character
    /// </summary>
    /// <param name="degrees">Degrees.</param>
    public void RotateCharacter(float degrees)
    {
        _rotation = degrees;
        // Rotates the whole character, shadow included, around the z axis.
        _gameObject.transform.localRotation = Quaternion.AngleAxis(_rotation, new Vector3(0,0,1));
    }

    public void SetColor(Color c)
    {
        foreach (GMSprite part in _spriterAnimation._spriteParts)
        {
            part.SetColor(c);
        }
    }

    public void SetVisible(bool val)
    {
        if (val)
        {
            _gameObject.SetActive(true);
            // The sprite child is reactivated explicitly as well as the root object.
            _spriterAnimation._gameObject.active = true;
        }
        else
        {
            _gameObject.SetActive(false);
        }
    }

}
