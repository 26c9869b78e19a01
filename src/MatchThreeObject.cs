using UnityEngine;

/// <summary>
/// One piece on the match-three grid: its type, its sprite and its cell. Row and Column are the
/// cell it is in now; OriginalRow and OriginalColumn are the cell it held before the swap under
/// way, so a swap that makes no match can be undone.
/// </summary>
public class MatchThreeObject
{
	private MatchThreeObjType _type;
	private GMSprite _sprite;
	
	private int _row;
	private int _column;
	private int _originalRow;
	private int _originalColumn;
	
	private Vector3 _target;
	
	private const string SPRITE_PREFIX = "item_";
	
	public MatchThreeObject(MatchThreeObjType type, GMSprite sprite, int row, int column)
	{
		_type = type;
		_sprite = sprite;
		_row = row;
		_column = column;
		_originalRow = row;
		_originalColumn = column;
	}
	
	/// <summary>
	/// The piece's sprite in the grid's collection, e.g. "item_coffin" for COFFIN.
	/// </summary>
	public static string GetSpriteName(MatchThreeObjType type)
	{
		return SPRITE_PREFIX + type.ToString().ToLower();
	}
	
	public MatchThreeObjType Type
	{
		get { return _type; }
	}
	
	public int Row
	{
		get { return _row; }
	}
	
	public int Column
	{
		get { return _column; }
	}
	
	public int OriginalRow
	{
		get { return _originalRow; }
	}
	
	public int OriginalColumn
	{
		get { return _originalColumn; }
	}
	
	/// <summary>
	/// Turns the piece into another type, sprite included; used when the grid is shuffled.
	/// </summary>
	public void SetType(MatchThreeObjType type, string collection)
	{
		_type = type;
		_sprite.SetSpriteDetails(collection, GetSpriteName(type));
	}
	
	/// <summary>
	/// Moves the piece to another cell; its original cell stays until KeepCell.
	/// </summary>
	public void SetCell(int row, int column)
	{
		_row = row;
		_column = column;
	}
	
	/// <summary>
	/// Makes the current cell the original one, once a move is final.
	/// </summary>
	public void KeepCell()
	{
		_originalRow = _row;
		_originalColumn = _column;
	}
	
	/// <summary>
	/// A horizontal match shares one row, a vertical one shares one column.
	/// </summary>
	public int GetRootRowOrColumn(MatchThreeAlignment alignment)
	{
		return (alignment == MatchThreeAlignment.HORIZONTAL) ? _row : _column;
	}
	
	/// <summary>
	/// The coordinate that runs along the match: the column of a horizontal match, the row of a
	/// vertical one.
	/// </summary>
	public int GetOtherRowOrColumn(MatchThreeAlignment alignment)
	{
		return (alignment == MatchThreeAlignment.HORIZONTAL) ? _column : _row;
	}
	
	/// <summary>
	/// Puts the sprite at once where it is, in the grid's local space, and leaves it there.
	/// </summary>
	public void SetLocalPosition(Vector3 position)
	{
		_sprite.transform.localPosition = position;
		_target = position;
	}
	
	/// <summary>
	/// Sets where UpdateMove takes the sprite, in the grid's local space.
	/// </summary>
	public void MoveTo(Vector3 target)
	{
		_target = target;
	}
	
	/// <summary>
	/// Moves the sprite at most step towards its target; true once it is there.
	/// </summary>
	public bool UpdateMove(float step)
	{
		Vector3 position = _sprite.transform.localPosition;
		float distance = Vector3.Distance(position, _target);
		if (distance <= step)
		{
			_sprite.transform.localPosition = _target;
			return true;
		}
		_sprite.transform.localPosition = Vector3.Lerp(position, _target, step / distance);
		return false;
	}
	
	public void Destroy()
	{
		_sprite.DestroySprite();
	}
}
