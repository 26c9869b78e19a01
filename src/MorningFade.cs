/*
 * Fades a set of sprites in together, from transparent to opaque, over _duration seconds. Awake
 * registers the object's own GMSprite. AddSprite makes each new sprite transparent before adding
 * it, and StartFadeIn restarts the fade that Update runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MorningFade : MonoBehaviour
{

	List<GMSprite> _sprites;
	float _duration;
	float _timer;
    bool _play;

	void Awake()
	{
		_sprites = new List<GMSprite>();

		GMSprite sprite = gameObject.GetComponent<GMSprite>();
		AddSprite(sprite);

		_timer = 0f;
        _duration = 1f;
        _play = false;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(!_play)
            return;
		
        _timer += Time.deltaTime;
		float ratio = _timer/_duration;
		if(ratio >= 1f)
		{
			ratio = 1f;
            _play = false;
		}

		for(int i=0; i< _sprites.Count; i++)
		{
			_sprites[i].SetAlpha(ratio);
		}
	}

    public void StartFadeIn()
    {
        _play = true;
        _timer = 0f;
    }

    public void SetDuration(float duration)
    {
        _duration = duration;
    }

	public void AddSprite(GMSprite sprite)
	{
		// A null sprite, such as a missing one on this object at Awake, is skipped.
		if(sprite == null)
			return;

		sprite.SetAlpha(0f);
		_sprites.Add(sprite);
	}
}
