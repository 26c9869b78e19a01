/*
 * Tints the attached tk2dSprite red when A is pressed and back to white when S is pressed.
 */
using UnityEngine;

public class TutorialSpriteScript : MonoBehaviour 
{	
	tk2dSprite sprite;
	void Start () 
	{
		sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			sprite.color = Color.red;
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			sprite.color = Color.white;
		}
		
	}
	
	
}
