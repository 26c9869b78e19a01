using UnityEngine;

//Scene to move a character back and forth and take screen shot.
public class TestCharacterScene : MonoBehaviour 
{
	protected GMSprite _background;
	
	protected Character _zombie;
	
	public string _CharacterID = null;
	
	void Awake() 
	{
		GameObject obj = new GameObject();
		obj.name = "background";
		// z of 0.1 puts the background behind sprites at z 0.
		obj.transform.position = new Vector3(0, 0, 0.1f);
		_background = obj.AddComponent<GMSprite>();
		_background.SetSpriteDetails("SpriteCollections/Backgrounds/Interior/town8_01",0);
		
		_zombie = new Character();
		// The animation goes under the character's object, which the move entity moves; the move
		// entity is created after that, before the walk loop starts.
		_zombie._spriterAnimation = new SpriterAnimatedSprite("zombie1b","zombie1b");
		_zombie._spriterAnimation.SetParent(_zombie._gameObject);
		_zombie.CreateMoveEntity();
		_zombie._spriterAnimation.Play("walk_side",true);
		_zombie._gameObject.transform.localPosition = Vector3.zero;
	}
	
	
	void Update()
	{
		_zombie.Update();
		
		if(Input.GetMouseButtonDown(0))
		{
			_zombie.GoToPoint(Input.mousePosition.x, Input.mousePosition.y);
		}
	}
	
}
