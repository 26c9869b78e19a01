/*
 * Fades each child GMSprite in and out on its own schedule. Awake makes every sprite transparent
 * and attaches a Cycler with a random speed to its game object. Once StartRays runs, Update copies
 * each cycler's value into its sprite's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sunrays : MonoBehaviour 
{
	private const float _MIN_FADESPEED = 1;
	private const float _MAX_FADESPEED = 3;
	
	private List<GMSprite> _sprites = null;
	private List<Cycler> _valueCyclers = null;
	private bool _play = false;
	
	// Use this for initialization
	void Awake () 
	{
		_sprites = new List<GMSprite>();
		_valueCyclers = new List<Cycler>();
		
		GMSprite[] rays = gameObject.GetComponentsInChildren<GMSprite>();
		foreach (GMSprite g in rays)
		{
			g.SetAlpha(0);
			_sprites.Add(g);
			
			// Setup a value cycler
			Cycler cycler = g.GetGameObject().AddComponent<Cycler>();
			cycler.SetValues(0f, 0, 1, 0.5f);
			// The speed is drawn uniformly between 1 and 3, so the rays drift out of step.
			cycler.SetSpeed(_MIN_FADESPEED + (Random.value * (_MAX_FADESPEED-_MIN_FADESPEED)));
			_valueCyclers.Add(cycler);
		}
		_play = false;
	}
	
	public void StartRays()
	{
		_play = true;
		for (int i = 0; i < _valueCyclers.Count; ++i)
		{
			_valueCyclers[i].StartCycle();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_play)
			return;
		
		// Modify the sprites
		for (int i = 0; i < _sprites.Count; ++i)
		{
			// Both lists are filled in the same loop, so index i pairs a sprite with its own
			// cycler.
			float val = _valueCyclers[i].GetValue();
			_sprites[i].SetAlpha(val);
		}
	}
}
