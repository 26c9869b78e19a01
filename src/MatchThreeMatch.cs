/*
 * Groups board objects of one type that line up along one alignment and tells whether the group is
 * big enough to count as a match. The items list is stored by reference, so the caller's list and
 * every copy of this struct share it. Add keeps that list single-typed and free of duplicates. The
 * bound getters use the first item's coordinate along the alignment and widen the across-alignment
 * span by one on each side.
 */
using UnityEngine;
using System.Collections.Generic;

public struct MatchThreeMatch
{
	/// <summary>
	/// Smallest item count for which IsMatched returns true.
	/// </summary>
	public const int MATCH_COUNT = 3;
	
	private MatchThreeAlignment _alignment;
	private MatchThreeObjType _type;
	/// <summary>
	/// Reference to the list given to the constructor; Add through any copy of the struct changes
	/// this same list.
	/// </summary>
	private List<MatchThreeObject> _items;
	
	public MatchThreeMatch(List<MatchThreeObject> m3ObjectList, MatchThreeAlignment alignment, MatchThreeObjType type) {
		_alignment = alignment;
		_items = m3ObjectList;
		_type = type;
	}
	
	public MatchThreeAlignment Alignment {
		get { return _alignment; }
	}
	
	public MatchThreeObjType Type {
		get { return _type; }
	}
	
	public List<MatchThreeObject> Items {
		get { return _items; }
	}
	
	/// <summary>
	/// A wrong-typed item only logs a warning and is dropped, and an item already present is not
	/// added again.
	/// </summary>
	public void Add(MatchThreeObject item) {
		if (item.Type != _type) {
			Debug.LogWarning("Warning! Trying to add a MatchThreeObject of different type " +
				"on MatchThreeMatch struct");
			return;
		}
		if (!_items.Contains(item)) {
			_items.Add(item);
		}
	}
	
	public bool Contains(MatchThreeObject item) {
		return _items.Contains(item);
	}

	public bool IsMatched() {
		return _items.Count >= MATCH_COUNT;
	}
	
	/// <summary>
	/// Types must match, then the match counts as the same only if the other one holds this match's
	/// first item; this needs at least one item here, since it reads _items[0].
	/// </summary>
	public bool Compare(MatchThreeMatch otherMatch) {
		if (_type != otherMatch.Type) {
			return false;
		}

		foreach (MatchThreeObject item in otherMatch.Items) {
			if (item == _items[0]) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
    /// Gets the low row if alignment is horizontal, otherwise gets low column - 1
    /// </summary>
    /// <returns>The low row.</returns>
    public int GetLowRow()
    {
        if (_alignment == MatchThreeAlignment.HORIZONTAL)
        {
            return GetRootCoordinate();
        }

        // Example: items whose other coordinate is 4, 5 and 6 give 3; an empty list gives -1 from
        // GetLowCoordinate, so -2.
        return GetLowCoordinate() - 1;
    }

	/// <summary>
    /// Gets the low col if alignment is VERTICAL, otherwise gets low row - 1
    /// </summary>
    /// <returns>The low col.</returns>
    public int GetLowCol()
    {
        if (_alignment == MatchThreeAlignment.VERTICAL)
        {
            return GetRootCoordinate();
        }

        return GetLowCoordinate() - 1;
    }

	/// <summary>
    /// Gets the high row if alignment is horizontal, otherwise gets high column + 1
    /// </summary>
    /// <returns>The high row.</returns>
    public int GetHighRow()
    {
        if (_alignment == MatchThreeAlignment.HORIZONTAL)
        {
            return GetRootCoordinate();
        }

        // Example: other coordinates 4, 5 and 6 give 7.
        return GetHighCoordinate() + 1;
    }

	/// <summary>
    /// Gets the high col if alignment is vertical, otherwise gets high row + 1
    /// </summary>
    /// <returns>The high col.</returns>
    public int GetHighCol()
    {
        if (_alignment == MatchThreeAlignment.VERTICAL)
        {
            return GetRootCoordinate();
        }

        return GetHighCoordinate() + 1;
    }

    /// <summary>
    /// Reads only the first item, and -1 stands for an empty match.
    /// </summary>
    private int GetRootCoordinate()
    {
        if (_items.Count == 0)
        {
            return -1;
        }

        return _items[0].GetRootRowOrColumn(_alignment);
    }

    private int GetLowCoordinate()
    {
        // -1 marks that no value has been taken yet and is what an empty list returns.
        int lowCoordinate = -1;

        foreach (MatchThreeObject m3Object in _items)
        {
            int otherValue = m3Object.GetOtherRowOrColumn(_alignment);
            if (lowCoordinate == -1 || otherValue < lowCoordinate)
            {
                lowCoordinate = otherValue;
            }
        }

        return lowCoordinate;
    }

    private int GetHighCoordinate()
    {
        // Same -1 starting marker as GetLowCoordinate, replaced by the first item's value.
        int highCoordinate = -1;

        foreach (MatchThreeObject m3Object in _items)
        {
            int otherValue = m3Object.GetOtherRowOrColumn(_alignment);
            if (highCoordinate == -1 || otherValue > highCoordinate)
            {
                highCoordinate = otherValue;
            }
        }

        return highCoordinate;
    }

    public MatchThreeDirection GetLowMoveException()
    {
        switch (_alignment)
        {
            case MatchThreeAlignment.VERTICAL:
                return MatchThreeDirection.DOWN;
            case MatchThreeAlignment.HORIZONTAL:
                return MatchThreeDirection.RIGHT;

            // Any alignment other than the two listed gets the VERTICAL answer.
            default:
                return MatchThreeDirection.DOWN;
        }
    }

	public MatchThreeDirection GetHighMoveException()
    {
        switch (_alignment)
        {
            case MatchThreeAlignment.VERTICAL:
                return MatchThreeDirection.UP;
            case MatchThreeAlignment.HORIZONTAL:
                return MatchThreeDirection.LEFT;

            // As in GetLowMoveException, unlisted alignments fall back to the VERTICAL direction.
            default:
                return MatchThreeDirection.UP;
        }
    }
	
	/// <summary>
	/// Text is the alignment name, a space, then the type name, for example in log output.
	/// </summary>
	public string ToString() {
		return _alignment.ToString() + " " + _type.ToString();
	}
}
