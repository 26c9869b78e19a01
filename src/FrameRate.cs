using UnityEngine;

/// <summary>
/// Frames per second, measured over half-second spans.
/// </summary>
public class FrameRate
{
	private const float _SPAN = 0.5f;

	private float _elapsed = 0f;
	private int _frames = 0;
	private float _frameRate = 0f;

	public void Update(float deltaTime)
	{
		_elapsed += deltaTime;
		_frames++;
		if (_elapsed >= _SPAN)
		{
			_frameRate = _frames / _elapsed;
			_elapsed = 0f;
			_frames = 0;
		}
	}

	public float GetFrameRate()
	{
		return _frameRate;
	}
}
