/*
 * Wraps text to a size based on its length instead of a single line, and places the bubble below
 * the point. The reversed side is kept as already set.
 */
using UnityEngine;

public class GMTooltipBig : GMTooltip
{

	public bool _yFlip;
    
	public override void SetText (string text)
	{		
		_text.WrapTextDynamic(text);		
		ScaleBGToTextSize();
	}
	
	public override void SetPosition (Vector3 pos)
	{
        pos.y -= _spriteHeight / 2f;

        if (_reversed)
			pos.x += _spriteWidth * _size / 2f + _arrowWidth;
		else
			pos.x -= _spriteWidth * _size / 2f + _arrowWidth;
		
		gameObject.transform.position = pos;
	}
	
}
