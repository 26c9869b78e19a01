/*
 * Draws a speech-bubble tooltip from a row of repeated tile sprites, with an edge cap on one end
 * and an arrow on the other. Initialize converts the sprites' pixel sizes to world units and must
 * run first. SetText then measures the text, sets how many tiles to show, and places the caps
 * through SetEdges. SetPosition mirrors the bubble and shifts it so the arrow side faces the point
 * given.
 */
using UnityEngine;

public class GMTooltip : MonoBehaviour
{
	public GMSprite _arrowSprite;
	public GMSprite _edgeSprite;
	public GMSprite[] _tileSprites;
	public GMText _text;
	public bool _reversed;
	
	protected float _arrowWidth;
	
	protected float _spriteHeight;
	protected float _spriteWidth;
	protected float _halfSpriteWidth;
	
	protected float _startingPos;
	protected int _size;
	
	public void Initialize(){
		_arrowSprite.SetHitBox();
		_edgeSprite.SetHitBox();
		foreach(GMSprite s in _tileSprites){
			s.SetHitBox();
		}
		
		_arrowWidth = ScreenUtils.ScreenDistanceToWorld(_arrowSprite._pixelSize.x);
		
		_spriteHeight = ScreenUtils.ScreenDistanceToWorld(_tileSprites[0]._pixelSize.y);
		// The tile width is trimmed by 2.5 pixels, so neighbouring tiles overlap slightly.
		_spriteWidth = ScreenUtils.ScreenDistanceToWorld(_tileSprites[0]._pixelSize.x - 2.5f);
		_halfSpriteWidth = _spriteWidth / 2f;
	}
	
	public virtual void SetText(string text){
		_text.SetText(text);
		ScaleBGToTextSize();
	}
	
	public void SetReversed(bool reversed){
		_reversed = reversed;
		SetEdges();
	}
	
	public void SetVisible(bool shown){
		gameObject.SetActive(shown);
		if(shown){
			// Activating the object can make every tile visible again, so tiles beyond the current
			// size are hidden again.
			for(int i = _size; i < _tileSprites.Length; i++)
				_tileSprites[i].SetVisible(false);
		}
	}
	
	public virtual void SetPosition(Vector3 pos){
		pos.y += _spriteHeight / 2f;
		// Points at or left of world x = 0 use the reversed layout, which moves the body to the
		// right of the point.
		bool reversed = pos.x <= 0;
		if(reversed != _reversed)
			SetReversed(reversed);
		
		if(_reversed)
			pos.x += _spriteWidth * _size / 2f + _arrowWidth;
		else
			pos.x -= _spriteWidth * _size / 2f + _arrowWidth;
		
		gameObject.transform.position = pos;
	}
	
	protected void ScaleBGToTextSize(){
		// Uses the fewest tiles that cover the text width: 2.3 tile widths of text gives 3 tiles.
		SetTileSize(Mathf.CeilToInt(_text.GetMeshDimensionsForString(_text.text).x / _spriteWidth));
	}
	
	protected void SetTileSize(int size){
		_size = size;
		if(_size > _tileSprites.Length)
			_size = _tileSprites.Length;
		
		// Centres the row on the local origin. With a width of 1 and 3 tiles, the start is -1 and
		// the tiles sit at -1, 0 and 1.
		_startingPos = -_spriteWidth * _size / 2f + _halfSpriteWidth;
		
		float overlap = -0f;
		
		int i = 0;
		for(; i < _size; i++){
			_tileSprites[i].SetLocalPosition(_startingPos + (_spriteWidth * i) + overlap, 0, 0);
			_tileSprites[i].SetVisible(true);
		}
		for(; i < _tileSprites.Length; i++){
			_tileSprites[i].SetVisible(false);
		}
		
		SetEdges();
	}
	
	/// <summary>
	/// The caps sit half a tile beyond each end of the row, at -1.5 and 1.5 in the three-tile
	/// example. A negative x scale mirrors them for the reversed layout.
	/// </summary>
	protected virtual void SetEdges(){
		float offset = 0.001f;
		if(_reversed){
			_arrowSprite.SetLocalPosition(_startingPos - _halfSpriteWidth + offset, 0, 0.1f);
			_edgeSprite.SetLocalPosition(_startingPos + (_spriteWidth * _size) - _halfSpriteWidth, 0, 0.1f);
			_arrowSprite.SetScale(-1, 1, 1);
			_edgeSprite.SetScale(-1, 1, 1);
		}
		else{
			_edgeSprite.SetLocalPosition(_startingPos - _halfSpriteWidth, 0, 0.1f);
			_arrowSprite.SetLocalPosition(_startingPos + (_spriteWidth * _size) - _halfSpriteWidth + offset, 0, 0.1f);
			_arrowSprite.SetScale(1, 1, 1);
			_edgeSprite.SetScale(1, 1, 1);
		}
	}
}
