/*
 * Represents an axis-aligned rectangle in screen coordinates, stored as bottom-left and top-right
 * corners, and used for point hit tests and box overlap. The constructor and UpdateGmBox build the
 * corners from a center and size, and the position setters move the box while keeping its size.
 * SetHitIncrease widens only HitTest, not collide.
 */
using UnityEngine;

public class GmBox
{
	public Vector2 _bottomLeft;

	public Vector2 _topRight;

	public Vector2 _offset;

	private float _increaseHitPercent;

	private float _increasedHalfWidth;

	private float _increaseHalfHeight;

	public GmBox(Vector2 center, Vector2 size)
	{
		_bottomLeft = center - size / 2f;
		_topRight = center + size / 2f;
		_offset = Vector2.zero;
		if (_increaseHitPercent > 0f)
		{
			SetHitIncrease(_increaseHitPercent);
		}
	}

	public void UpdateGmBox(Vector2 center, Vector2 size)
	{
		_bottomLeft = center - size / 2f;
		_topRight = center + size / 2f;
		if (_increaseHitPercent > 0f)
		{
			SetHitIncrease(_increaseHitPercent);
		}
	}

	public void SetCenterPosition(Vector2 pos)
	{
		Vector2 size = _topRight - _bottomLeft;
		_bottomLeft = pos - size / 2f;
		_topRight = pos + size / 2f;
	}

	public Vector2 GetCenterPosition()
	{
		return new Vector2((_bottomLeft.x + _topRight.x) / 2f, (_bottomLeft.y + _topRight.y) / 2f);
	}

	/// <summary>
	/// pos is the bottom-center: x centers the box horizontally and y becomes its bottom edge.
	/// </summary>
	public void SetBottomPosition(Vector2 pos)
	{
		Vector2 size = _topRight - _bottomLeft;
		_bottomLeft.x = pos.x - size.x / 2f;
		_topRight.x = pos.x + size.x / 2f;
		_bottomLeft.y = pos.y;
		_topRight.y = pos.y + size.y;
	}

	/// <summary>
	/// Edges are inclusive and each side is pushed out by half the increase. A 100x40 box with
	/// SetHitIncrease(0.5) accepts points up to 25 beyond each side edge and 10 beyond the top and
	/// bottom edges, a 150x60 area.
	/// </summary>
	public bool HitTest(float pointx, float pointy)
	{
		bool result = false;
		if (_bottomLeft.x - _increasedHalfWidth <= pointx && pointx <= _topRight.x + _increasedHalfWidth)
		{
			result = (_bottomLeft.y - _increaseHalfHeight <= pointy && pointy <= _topRight.y + _increaseHalfHeight);
		}
		return result;
	}

	public bool HitTest(Vector2 point)
	{
		return HitTest(point.x, point.y);
	}

	public float Width
	{
		get
		{
			return _topRight.x - _bottomLeft.x;
		}
	}

	public float Height
	{
		get
		{
			return _topRight.y - _bottomLeft.y;
		}
	}

	public bool collide(GmBox box2)
	{
		// The comparisons are strict, so boxes that only share an edge do not collide.
		Vector2 centerPosition = GetCenterPosition();
		Vector2 otherCenterPosition = box2.GetCenterPosition();
		return Mathf.Abs(centerPosition.x - otherCenterPosition.x) < (Width + box2.Width) / 2f && Mathf.Abs(centerPosition.y - otherCenterPosition.y) < (Height + box2.Height) / 2f;
	}

	public Bounds GetWorldBounds()
	{
		return new Bounds
		{
			center = new Vector3(ScreenUtils.ScreenToWorldX((_bottomLeft.x + _topRight.x) / 2f), ScreenUtils.ScreenToWorldY((_bottomLeft.y + _topRight.y) / 2f)),
			size = new Vector2(Mathf.Abs(ScreenUtils.ScreenToWorldX(_topRight.x) - ScreenUtils.ScreenToWorldX(_bottomLeft.x)), Mathf.Abs(ScreenUtils.ScreenToWorldY(_topRight.y) - ScreenUtils.ScreenToWorldY(_bottomLeft.y)))
		};
	}

	public void SetHitIncrease(float hitIncrease)
	{
		_increaseHitPercent = hitIncrease;
		// The padding is fixed from the size at this moment. UpdateGmBox recomputes it, and the
		// position setters keep the size, so it stays valid after them.
		_increasedHalfWidth = Width * _increaseHitPercent / 2f;
		_increaseHalfHeight = Height * _increaseHitPercent / 2f;
	}
}
