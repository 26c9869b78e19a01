using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chase's match-three board, on the root of the Grid prefab. Pieces are drawn from the
/// level's grid items. The player drags a piece onto a neighbour to swap them; a swap that makes
/// no run of MatchThreeMatch.MATCH_COUNT or more is undone. Every run is removed and reported
/// through OnThrow, the pieces above fall, new ones drop in from the top and any new runs clear in
/// turn. A board left without a possible move is shuffled.
/// Row 0 is the bottom row and column 0 the left column; the board is centred on the root.
/// </summary>
public class MatchThreeGrid : MonoBehaviour
{
	public delegate void ThrowObject(MatchThreeObjType type, int num);
	
	public ThrowObject OnThrow;
	
	public int _rows = 8;
	public int _columns = 8;
	// Distance between cell centres, in the root's local units.
	public float _cellSize = 0.12f;
	// Holds one sprite per piece type, named by MatchThreeObject.GetSpriteName.
	public string _collection = "SpriteCollections/MatchThree/match_three_grid";
	
	private enum GridState
	{
		IDLE,
		SWAPPING,
		SWAPPING_BACK,
		FALLING,
		HIDDEN
	}
	
	// In cells per second.
	private const float SWAP_SPEED = 6f;
	private const float FALL_SPEED = 10f;
	private const int MAX_SHUFFLES = 100;
	
	// MatchThreeManager names the grid and its camera with the same device suffix.
	private const string GRID_NAME = "MatchThreeGrid";
	private const string CAMERA_NAME = "GridCamera";
	
	private GridState _state;
	private List<MatchThreeObjType> _itemTypes;
	private MatchThreeObject[,] _grid;
	private List<MatchThreeObject> _moving;
	
	private MatchThreeObject _selected;
	private MatchThreeObject _swapped1;
	private MatchThreeObject _swapped2;
	
	private Camera _gridCamera;
	
	/// <summary>
	/// Fills the board with pieces of the level's grid item types (repeated types come up more
	/// often), with no run to start with and at least one possible move.
	/// </summary>
	public void Initialize(MatchThreeData data)
	{
		_itemTypes = data.gridItemList;
		_grid = new MatchThreeObject[_rows, _columns];
		_moving = new List<MatchThreeObject>();
		
		for (int row = 0; row < _rows; row++)
		{
			for (int col = 0; col < _columns; col++)
			{
				_grid[row, col] = CreateObject(PickType(row, col), row, col, row);
			}
		}
		
		if (!HasPossibleMove())
		{
			Shuffle();
		}
		
		_selected = null;
		_state = GridState.IDLE;
	}
	
	public void HideGrid()
	{
		_selected = null;
		_state = GridState.HIDDEN;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Picks up the piece under the pointer; true when the pointer is on the board.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		_selected = null;
		if (_state == GridState.HIDDEN)
		{
			return false;
		}
		
		Vector2 cell = ScreenToCell(x, y);
		int row = (int)Mathf.Floor(cell.y);
		int col = (int)Mathf.Floor(cell.x);
		if (!IsInside(row, col))
		{
			return false;
		}
		
		if (_state == GridState.IDLE)
		{
			_selected = _grid[row, col];
		}
		return true;
	}
	
	/// <summary>
	/// Once the pointer leaves the held piece's cell, the piece swaps with its neighbour on that
	/// side.
	/// </summary>
	public void MouseMove(float x, float y)
	{
		if (_selected == null || _state != GridState.IDLE)
		{
			return;
		}
		
		Vector2 cell = ScreenToCell(x, y);
		float dx = cell.x - (_selected.Column + 0.5f);
		float dy = cell.y - (_selected.Row + 0.5f);
		if (Mathf.Abs(dx) < 0.5f && Mathf.Abs(dy) < 0.5f)
		{
			return;
		}
		
		int row = _selected.Row;
		int col = _selected.Column;
		if (Mathf.Abs(dx) > Mathf.Abs(dy))
		{
			col += (dx > 0) ? 1 : -1;
		}
		else
		{
			row += (dy > 0) ? 1 : -1;
		}
		
		MatchThreeObject held = _selected;
		_selected = null;
		if (IsInside(row, col))
		{
			StartSwap(held, _grid[row, col]);
		}
	}
	
	/// <summary>
	/// Drops the held piece, swapping it first if it was released over a neighbour.
	/// </summary>
	public bool MouseUp(float x, float y)
	{
		bool held = (_selected != null);
		MouseMove(x, y);
		_selected = null;
		return held;
	}
	
	private void Update()
	{
		if (_state == GridState.IDLE || _state == GridState.HIDDEN)
		{
			return;
		}
		
		// MatchThreeManager.SetPause turns the grid camera off while the game is paused, and the
		// board stands still with it.
		if (_gridCamera != null && !_gridCamera.gameObject.activeSelf)
		{
			return;
		}
		
		float speed = (_state == GridState.FALLING) ? FALL_SPEED : SWAP_SPEED;
		if (!MoveObjects(speed * _cellSize * Time.deltaTime))
		{
			return;
		}
		
		switch (_state)
		{
			case GridState.SWAPPING:
				if (ClearMatches())
				{
					_state = GridState.FALLING;
				}
				else
				{
					SwapCells(_swapped1, _swapped2);
					_state = GridState.SWAPPING_BACK;
				}
				break;
			
			case GridState.SWAPPING_BACK:
				_state = GridState.IDLE;
				break;
			
			case GridState.FALLING:
				// Runs made by the fall clear in turn until the board settles.
				if (!ClearMatches())
				{
					if (!HasPossibleMove())
					{
						Shuffle();
					}
					_state = GridState.IDLE;
				}
				break;
		}
	}
	
	private void StartSwap(MatchThreeObject item1, MatchThreeObject item2)
	{
		_swapped1 = item1;
		_swapped2 = item2;
		SwapCells(item1, item2);
		_state = GridState.SWAPPING;
	}
	
	private void SwapCells(MatchThreeObject item1, MatchThreeObject item2)
	{
		int row = item1.Row;
		int col = item1.Column;
		PlaceObject(item1, item2.Row, item2.Column);
		PlaceObject(item2, row, col);
	}
	
	private void PlaceObject(MatchThreeObject item, int row, int col)
	{
		_grid[row, col] = item;
		item.SetCell(row, col);
		item.MoveTo(GetCellPosition(row, col));
		if (!_moving.Contains(item))
		{
			_moving.Add(item);
		}
	}
	
	/// <summary>
	/// True once every moving piece has reached its cell.
	/// </summary>
	private bool MoveObjects(float step)
	{
		for (int i = _moving.Count - 1; i >= 0; i--)
		{
			if (_moving[i].UpdateMove(step))
			{
				_moving.RemoveAt(i);
			}
		}
		return _moving.Count == 0;
	}
	
	/// <summary>
	/// Removes every run on the board, reports each one (a piece shared by a row run and a column
	/// run counts in both) and refills the board; false when there was no run.
	/// </summary>
	private bool ClearMatches()
	{
		List<MatchThreeMatch> matches = FindMatches();
		if (matches.Count == 0)
		{
			return false;
		}
		
		foreach (MatchThreeMatch match in matches)
		{
			foreach (MatchThreeObject item in match.Items)
			{
				if (_grid[item.Row, item.Column] == item)
				{
					_grid[item.Row, item.Column] = null;
					item.Destroy();
				}
			}
			
			if (OnThrow != null)
			{
				OnThrow(match.Type, match.Items.Count);
			}
		}
		
		Refill();
		return true;
	}
	
	/// <summary>
	/// Drops the pieces of each column onto the gaps below them and brings new pieces down from
	/// above the top row into the cells left empty.
	/// </summary>
	private void Refill()
	{
		for (int col = 0; col < _columns; col++)
		{
			int nextRow = 0;
			for (int row = 0; row < _rows; row++)
			{
				MatchThreeObject item = _grid[row, col];
				if (item == null)
				{
					continue;
				}
				if (row != nextRow)
				{
					_grid[row, col] = null;
					PlaceObject(item, nextRow, col);
				}
				nextRow++;
			}
			
			int missing = _rows - nextRow;
			for (int row = nextRow; row < _rows; row++)
			{
				MatchThreeObjType type = _itemTypes[Random.Range(0, _itemTypes.Count)];
				PlaceObject(CreateObject(type, row, col, row + missing), row, col);
			}
		}
		
		foreach (MatchThreeObject item in _grid)
		{
			item.KeepCell();
		}
	}
	
	/// <summary>
	/// Every run of MATCH_COUNT or more pieces of one type along a row or a column.
	/// </summary>
	private List<MatchThreeMatch> FindMatches()
	{
		List<MatchThreeMatch> matches = new List<MatchThreeMatch>();
		for (int row = 0; row < _rows; row++)
		{
			AddRuns(matches, MatchThreeAlignment.HORIZONTAL, row, _columns);
		}
		for (int col = 0; col < _columns; col++)
		{
			AddRuns(matches, MatchThreeAlignment.VERTICAL, col, _rows);
		}
		return matches;
	}
	
	private void AddRuns(List<MatchThreeMatch> matches, MatchThreeAlignment alignment, int line, int length)
	{
		MatchThreeMatch run = new MatchThreeMatch();
		for (int i = 0; i < length; i++)
		{
			MatchThreeObject item = (alignment == MatchThreeAlignment.HORIZONTAL) ? _grid[line, i] : _grid[i, line];
			if (i == 0 || item.Type != run.Type)
			{
				if (i > 0 && run.IsMatched())
				{
					matches.Add(run);
				}
				run = new MatchThreeMatch(new List<MatchThreeObject>(), alignment, item.Type);
			}
			run.Add(item);
		}
		if (run.IsMatched())
		{
			matches.Add(run);
		}
	}
	
	private bool HasPossibleMove()
	{
		for (int row = 0; row < _rows; row++)
		{
			for (int col = 0; col < _columns; col++)
			{
				if (col + 1 < _columns && SwapMakesMatch(row, col, row, col + 1))
				{
					return true;
				}
				if (row + 1 < _rows && SwapMakesMatch(row, col, row + 1, col))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private bool SwapMakesMatch(int row1, int col1, int row2, int col2)
	{
		MatchThreeObject item = _grid[row1, col1];
		_grid[row1, col1] = _grid[row2, col2];
		_grid[row2, col2] = item;
		
		bool matched = FindMatches().Count > 0;
		
		_grid[row2, col2] = _grid[row1, col1];
		_grid[row1, col1] = item;
		return matched;
	}
	
	/// <summary>
	/// Gives every piece a new type, again with no run, until the board has a possible move.
	/// </summary>
	private void Shuffle()
	{
		int tries = 0;
		do
		{
			for (int row = 0; row < _rows; row++)
			{
				for (int col = 0; col < _columns; col++)
				{
					_grid[row, col].SetType(PickType(row, col), _collection);
				}
			}
			tries++;
		}
		while (!HasPossibleMove() && tries < MAX_SHUFFLES);
	}
	
	/// <summary>
	/// A random grid item type that does not complete a run with the two pieces to the left or the
	/// two below, which are filled first.
	/// </summary>
	private MatchThreeObjType PickType(int row, int col)
	{
		List<MatchThreeObjType> types = new List<MatchThreeObjType>();
		foreach (MatchThreeObjType type in _itemTypes)
		{
			if (col >= 2 && _grid[row, col - 1].Type == type && _grid[row, col - 2].Type == type)
			{
				continue;
			}
			if (row >= 2 && _grid[row - 1, col].Type == type && _grid[row - 2, col].Type == type)
			{
				continue;
			}
			types.Add(type);
		}
		
		if (types.Count == 0)
		{
			types = _itemTypes;
		}
		return types[Random.Range(0, types.Count)];
	}
	
	/// <summary>
	/// A new piece for cell (row, col), shown at the height of startRow.
	/// </summary>
	private MatchThreeObject CreateObject(MatchThreeObjType type, int row, int col, int startRow)
	{
		GMSprite sprite = GMSprite.CreateSprite(_collection, MatchThreeObject.GetSpriteName(type));
		sprite.SetParent(gameObject);
		
		MatchThreeObject item = new MatchThreeObject(type, sprite, row, col);
		item.SetLocalPosition(GetCellPosition(startRow, col));
		return item;
	}
	
	private Vector3 GetCellPosition(int row, int col)
	{
		return new Vector3((col - (_columns - 1) * 0.5f) * _cellSize, (row - (_rows - 1) * 0.5f) * _cellSize, 0f);
	}
	
	private bool IsInside(int row, int col)
	{
		return row >= 0 && row < _rows && col >= 0 && col < _columns;
	}
	
	/// <summary>
	/// Pointer pixels to board coordinates in cells, (column, row), with cell (0, 0) spanning 0 to
	/// 1 on both axes. The board is seen through the grid camera, whose size the manager changes
	/// per device, so its position and orthographic size are applied.
	/// </summary>
	private Vector2 ScreenToCell(float x, float y)
	{
		Vector3 world = ScreenUtils.ScreenToWorld(x, y);
		Camera gridCamera = GetGridCamera();
		if (gridCamera != null)
		{
			world = world * gridCamera.orthographicSize + gridCamera.transform.position;
		}
		
		Vector3 local = world - transform.position;
		Vector3 scale = transform.localScale;
		return new Vector2(local.x / (scale.x * _cellSize) + _columns * 0.5f, local.y / (scale.y * _cellSize) + _rows * 0.5f);
	}
	
	/// <summary>
	/// The camera is made after the grid and stays inactive until play starts, so it is looked up
	/// when first needed.
	/// </summary>
	private Camera GetGridCamera()
	{
		if (_gridCamera == null)
		{
			GameObject cameraObj = GameObject.Find(gameObject.name.Replace(GRID_NAME, CAMERA_NAME));
			if (cameraObj != null)
			{
				_gridCamera = cameraObj.camera;
			}
		}
		return _gridCamera;
	}
}
