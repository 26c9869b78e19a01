using UnityEngine;

public struct MatchThreeMove {
	private int _row1;
	private int _col1;
	private int _row2;
	private int _col2;

	public MatchThreeMove(MatchThreeObject object1, MatchThreeObject object2) {
		// The move stores the original grid cells, not the current ones, so it stays valid after
		// the pieces are swapped.
		_row1 = object1.OriginalRow;
		_col1 = object1.OriginalColumn;
		_row2 = object2.OriginalRow;
		_col2 = object2.OriginalColumn;
	}

	//
	// Readonly properties for MatchThreeMove.
	//
	public Vector2 Item1 {
		get { 
			return new Vector2(_row1, _col1);
		}
	}
	public Vector2 Item2 {
		get {
			return new Vector2(_row2, _col2);
		}
	}

	//
	// Compare if the original move is the same as the one passed in. 
	//
	public bool Compare(MatchThreeMove move) {
		// This check depends on order, so A-to-B does not match B-to-A, unlike the object overload
		// below.
		return (_row1 == move._row1 && _col1 == move._col1 && _row2 == move._row2 && _col2 == move._col2);
	}

	//
	// Compare if the original move is the same as the one passed in. 
	//
	public bool Compare(MatchThreeObject object1, MatchThreeObject object2) {
		if((_row1 == object1.OriginalRow && _col1 == object1.OriginalColumn && _row2 == object2.OriginalRow && _col2 == object2.OriginalColumn)) {
			return true;
		}
		// A swap is symmetric, so the reversed pair of cells also counts as the same move.
		if((_row1 == object2.OriginalRow && _col1 == object2.OriginalColumn && _row2 == object1.OriginalRow && _col2 == object1.OriginalColumn)) {
			return true;
		}
		return false;
	}

	//
	// To string.
	//
	public string ToString() {
		return (_row1 + ", " + _col1 + " to " + _row2 + ", " + _col2);
	}
}
