/*
 * Flashes a sprite overlay once. A single-cycle Cycler drives its alpha, and the Cycler's end
 * event hides the overlay again. StartOverlay shows the overlay and starts the cycle, and Update
 * copies the Cycler value into the sprite's alpha while playing.
 */
using UnityEngine;

public class OverlayFade : MonoBehaviour
{
    bool _play;
    GMSprite _sprite;
    const int _MAXCYCLES = 1;
    const float _CYCLESPEED = 1.5f;
    const float _START_ALPHA = 0.001f;
    Cycler _valueCycler;

    void Awake()
    {
        _sprite = gameObject.GetComponent<GMSprite>();
		_sprite.SetAlpha(_START_ALPHA);
		
        _valueCycler = gameObject.AddComponent<Cycler>();
		// StartCycle begins the fall from _origValue, so alpha goes from 0.001 to 0 over 0.75 s,
		// rises to 0.035 over 0.75 s, and the single cycle then ends.
		_valueCycler.SetValues(_START_ALPHA, 0f, 0.035f, 0f);
		_valueCycler.SetSpeed(_CYCLESPEED);
        _valueCycler._maxCycles = _MAXCYCLES;

        
        _play = false;
        SetVisible(false);
    }
	
    void Update()
    {
		if(!_play)
			return;
		
		float ratio = _valueCycler.GetValue();
		_sprite.SetAlpha(ratio);
    }

    public void SetColor(Color newColor)
    {
        _sprite.SetColor(newColor);
    }

    public void StartOverlay()
    {
        _play = true;
        SetVisible(true);
		_sprite.SetAlpha(_START_ALPHA);

        _valueCycler._maxCycles = _MAXCYCLES;

        _valueCycler.StartCycle();
        _valueCycler._endCycleEvent = StopOverlay;
    }
	
    public void StopOverlay()
    {
        _play = false;
        SetVisible(false);
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
