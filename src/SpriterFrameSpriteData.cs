/*
 * Holds one sprite's placement in a frame as parsed by the manager: image name, alpha, angle in
 * degrees, flips, sizes, world-space offset and the derived scales.
 */
using UnityEngine;
using System;

public class SpriterFrameSpriteData
{
	public int _index;
	public string _image;
	public float _color;
	public float _alpha;
	public float _angle;
	public int _xflip;
	public int _yflip;
	public float _width;
	public float _height;
	public float _x;
	public float _y;
	public float _scaleX;
	public float _scaleY;
	
	public SpriterFrameSpriteData()
	{
		_image = String.Empty;
		_color = 0.5f;
		_alpha = 1.0f;
		_angle = 0.0f;
		_xflip = 0;
		_yflip = 0;
		_width = 1.0f;
		_height = 1.0f;
		_x = 0.0f;
		_y = 0.0f;
		_scaleX = 1.0f;
		_scaleY = 1.0f;
	}
}
