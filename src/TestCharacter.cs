/*
 * Builds a character in code: a root GameObject named by _ID, a child object holding the head
 * sprite, and a MoveableEntity. Each direction change on the entity calls UpdateAnimation to
 * choose the head's walk clip. HitTest reports a hit if the point lands on the head or, when one
 * is assigned, the torso.
 */
using UnityEngine;

public class TestCharacter 
{
	public GMAnimatedSprite _head;
	public GMAnimatedSprite _torso;
	
	public MoveableEntity _entity;
	
	public GameObject _gameObject;
	public string _ID;
	public float _movementSpeed = 100f;
	
	
	public TestCharacter()
	{
		_ID = "ZOMBIE1";
		
		_gameObject = new GameObject();
		_gameObject.name = _ID;
		
		GameObject gobj = new GameObject();
		
		_head = gobj.AddComponent<GMAnimatedSprite>();
		
		//Head
		_head.SetAnimationDetails("ZOMBIE1_HEAD_IDLE");
		gobj.transform.parent = _gameObject.transform;
		Vector3 pos = gobj.transform.localPosition;
		// Raises the head 40 screen units above the root, converting the offset to world units
		// before adding it.
		pos.y += ScreenUtils.ScreenDistanceToWorld(40);
		gobj.transform.localPosition = pos;
		_head.SetParent(_gameObject);
		
		_entity = _gameObject.AddComponent<MoveableEntity>();
		
		_entity._entityDirectionUpdated = UpdateAnimation;
	}
	
	public void  UpdateAnimation ()
	{
		switch(_entity._direction)
		{
        case Direction.UP:        
			_head.Play("walk_back");
				break;
				
        case Direction.DOWN:        
			_head.Play("walk_front");
				break;
				
        case Direction.RIGHT:  
			_head.Play("walk_left");
			
			// Right reuses the left-walk clip mirrored, and FlipX runs only when the head is not
			// already flipped.
			if(!_head.IsFlipped())
			{
				_head.FlipX();
			}
				break;
				
        case Direction.LEFT:                
			_head.Play("walk_left");
			_head.UndoFlip();
				break;
				
        case Direction.STOP:       
		default:
			_head.Play("idle");
			break;
		}
	}
	
	public void UpdateCharacter(float delta)
	{
	}
	
	public bool HitTest(float pixelX, float pixelY)
	{
		if(_head.HitTest(pixelX, pixelY))
		{
			return true;
		}
		
		if(_torso != null && _torso.HitTest(pixelX, pixelY))
		{
			return true;
		}
		
		return false;
	}
}
