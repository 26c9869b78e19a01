using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton that lays heads over the stations row by row, three per row, and treats
/// the puzzle as solved once every head reports IsMatched.
/// </summary>
public class PuzzleManager
{
#region Constants
	private const int _COL_SIZE = 3;
#endregion
	private GameObject _parent;

	private List<PuzzleHead> _puzzleHeads;
	/// <summary>
	/// Recomputed in CreatePuzzleHeads as stations.Count / 3, so with 9 stations it becomes 3; a
	/// station count that isn't a multiple of 3 leaves the remainder out of the row math.
	/// </summary>
	private int _ROW_SIZE = 3;
	private WhackHud _hud;
	private int _currentScore;
	private int _puzzleScoreMinutes;
	private int _puzzleScoreBase;
	private ScheduledEvent _schedCheckEnd;

	private int _selectedFirst = -1;
	private int _selectedSecond = -1;
	private int _selectedHead = -1;

	private bool _allMatch;
	private Color _notAdjacentColor = new Color(0.2f, 0.0f, 0.0f, 1.0f);

	public AllMatchedEvent _allMatchEvent;
	public delegate void AllMatchedEvent();

    public PuzzleManager()
    {
        Initialize();
    }
	
	private static PuzzleManager SINGLE_INSTANCE = null;
	
	/// <summary>
	/// Gets the current instance of the puzzle manager.
	/// </summary>
	/// <returns></returns>
	public static PuzzleManager GetInstance ()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new PuzzleManager();
		}
		return SINGLE_INSTANCE;
	}

	/// <summary>
	/// Safe to call again: it reuses the parent object and scheduler, and empties the head list and
	/// selections. The score starts at minutes * timeLeft + base, e.g. 10 * 60 + 100 = 700.
	/// </summary>
	private void Initialize()
	{
		if (_parent == null)
		{
			_parent = new GameObject();
			_parent.name = "PuzzleManager";
		}

		if (_puzzleHeads == null)
		{
			_puzzleHeads = new List<PuzzleHead>();
		}
		_puzzleHeads.Clear();

        _selectedHead = -1;
        _selectedFirst = -1;
        _selectedSecond = -1;

		if (_schedCheckEnd == null)
		{
			GameObject scheduledEvent = new GameObject("check_scheduler");
			_schedCheckEnd = scheduledEvent.AddComponent<ScheduledEvent>();
			_schedCheckEnd._event = new ScheduledEvent.EndTimeEvent(CheckAllMatches);
		}

		_allMatch = false;

		_hud = (WhackHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		_puzzleScoreMinutes = GMDataManager.GetInstance().GetGraveyardConstant("puzzle_score_minutes");
		_puzzleScoreBase = GMDataManager.GetInstance().GetGraveyardConstant("puzzle_score_base");
		_currentScore = _puzzleScoreMinutes * (int)_hud.GetTimeLeft() + _puzzleScoreBase;
	}

    /// <summary>
    /// Heads are created only for min(zombies, stations), so station i gets zombie i as its target,
    /// and then the shown sprites are shuffled across the heads.
    /// </summary>
    public void CreatePuzzleHeads()
    {
        Initialize();

        List<Station> stations = StationManager.GetInstance()._stationList;
        List<ZombieQueue> zombies = LevelManager.GetInstance()._selectedQueueData._zombieQueue;

        List<string> zombieSpriters = new List<string>();
        List<int> zombieIndices = new List<int>();

        // calculate the number of rows from number of columns
        _ROW_SIZE = stations.Count / 3;

        int amount = zombies.Count;
        if (amount > stations.Count) {
            amount = stations.Count;
        }

        for (int i = 0; i < amount; i++)
        {
            GameObject puzzleHead = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GraveyardGames/PuzzleHead"));
            puzzleHead.name = "puzzleHead_" + (i+1);
            puzzleHead.transform.parent = _parent.transform;

            PuzzleHead head = puzzleHead.AddComponent<PuzzleHead>();

            string zombieSpriter = GetSpriter(zombies[i]._zombieID);
            head.SetStation(stations[i], zombieSpriter);

            _puzzleHeads.Add(head);
            zombieIndices.Add(i);
            zombieSpriters.Add(zombieSpriter);
        }

        int len = zombieIndices.Count;
        // Draws without replacement from the remaining indices, so every created sprite is shown
        // exactly once. The index is drawn with an exclusive upper bound, so it stays in range.
        for (int i = 0; i < len; i++)
        {
            // get the index of the random zombie
            int rand = Random.Range(0, zombieIndices.Count);

            // get the index of the zombie in the zombie table 
            int zombieIndex = zombieIndices[rand];

            // and remove the index
            zombieIndices.RemoveAt(rand);

            PuzzleHead head = _puzzleHeads[i];
            // Sprite ids other than "10" get a leading "0" here, so "1a" is shown as "01a".
            head.SetCurrentSpriter(zombieSpriters[zombieIndex] == "10" ? zombieSpriters[zombieIndex] : "0" + zombieSpriters[zombieIndex]);
        }

		// check matches after 3 seconds. by that time the zombies spriters will be updated
		_schedCheckEnd._event = new ScheduledEvent.EndTimeEvent(CheckAllMatches);
		_schedCheckEnd._time = 3.0f;
		_schedCheckEnd.StartTimer();
	}

	/// <summary>
	/// Row-major neighbours on a three-column grid: index 4 with three rows gets {3, 5, 1, 7}. With
	/// a single row, row 0 also takes i + 3, which points past the last head.
	/// </summary>
	public void CreateAdjacentPoints()
	{
		for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
		{
			List<int> adjs = new List<int>();
			adjs.Clear();

			int row = i / _COL_SIZE;
			int col = i % _COL_SIZE;

			if (col == 0) // first column
			{
				adjs.Add(i+1);
			}
			else if (col == _COL_SIZE-1) // last column
			{
			    adjs.Add(i-1);
			}
			else
			{
			    adjs.Add(i-1);
			    adjs.Add(i+1);
			}

			if (row == 0) // first row
			{
				adjs.Add(i + _COL_SIZE);
			}
			else if (row == _ROW_SIZE-1) // last row
			{
			    adjs.Add(i - _COL_SIZE);
			}
			else
			{
			    adjs.Add(i - _COL_SIZE);
			    adjs.Add(i + _COL_SIZE);
			}

			_puzzleHeads[i]._adjacents = adjs;
		}
	}

	/// <summary>
	/// Walker (id 1) weights: "1" 30%, "1a" 20%, "1b" 25%, "1c" 25%.
	/// </summary>
	string GetSpriter(int id) {
		string spriter = "1";
		if (id == 1) {
			// walker has 4 variations
			float rnd = Random.value * 10;
			if (rnd < 3.0f) spriter = "1";
			else if (rnd < 5.0f) spriter = "1a";
			else if (rnd < 7.5f) spriter = "1b";
			else spriter = "1c";
		}
		else {
			// everything else has 1 variation only
			spriter = ""+id;
		}
		return spriter;
	}

	public void Update()
	{
		for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
		{
			_puzzleHeads[i].Update();
		}

		// update score
		if (!_allMatch) {
			int idealScore = _puzzleScoreMinutes * (int)_hud.GetTimeLeft() + _puzzleScoreBase;
			if (idealScore != _currentScore) {
				_currentScore = idealScore;
				
				LevelManager.GetInstance()._totalScore = _currentScore;

				// make the score text bounce when its value changes
				_hud.UpdateScore();
			}
		}
	}

	/// <summary>
	/// Down only records a candidate head; the selection is committed in MouseUp, and only if the
	/// release lands on that same head.
	/// </summary>
	public void MouseDown(float x, float y)
	{
		// first detect which head will be selected
		bool tapped = false;
		_selectedHead = -1;

		for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
		{
			if (_puzzleHeads[i].MouseDown(x, y))
			{
				_selectedHead = i;
				tapped = true;
				AppManager.GetInstance().PlaySFX("queue", false);
				break;
			}
		}

		bool reset = false;
		if (!tapped) {
			reset = ResetSelections();
		}

		// Highlights around the pressed head only before any first pick, or after a tap on empty
		// space clears the picks. Then _selectedHead is -1, so every head returns to white.
		if ((tapped && _selectedFirst == -1) || reset) {
			HighlightAdjacents(_selectedHead);
		}
	}

	public void MouseMove(float x, float y)
	{
		for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
		{
			// if we have selected a head as first then don't detect drag on it
			// since it will reset the selected head
			if (i == _selectedFirst) continue; 

			_puzzleHeads[i].MouseMove(x, y);	
		}
	}

	public void MouseUp(float x, float y)
	{
		// manually detect which head will be selected
		int tappedHead = -1;
		// No break, so if several heads report a hit on release the last one wins.
		for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
		{
			if (_puzzleHeads[i].MouseUp(x, y))
			{
				tappedHead = i;
			}
		}

		if (_selectedHead != -1 && tappedHead != -1 && tappedHead == _selectedHead) {
			if (_selectedFirst == -1) {
				_selectedFirst = _selectedHead;
				_puzzleHeads[_selectedFirst].SetState(PuzzleHeadState.CLICKED);
				HighlightAdjacents();
			}
			else if (_selectedSecond == -1) {
				_selectedSecond = _selectedHead;
				_puzzleHeads[_selectedSecond].SetState(PuzzleHeadState.CLICKED);
                SwitchHeads();
				HighlightAdjacents();
			}
		}
		else {
			// Releasing off the pressed head cancels both picks. Colours are refreshed only if a
			// head was pressed, so empty taps don't redraw.
			bool highlightChange = (_selectedHead != -1);
			ResetSelections();
			if (highlightChange) HighlightAdjacents();
		}

		_selectedHead = -1;
	}

	public bool ResetSelections() {
		bool reset = false;
		if (_selectedFirst != -1) {
			_puzzleHeads[_selectedFirst].SetState(PuzzleHeadState.NORMAL);
			reset = true;
		}
		if (_selectedSecond != -1) {
			_puzzleHeads[_selectedSecond].SetState(PuzzleHeadState.NORMAL);
			reset = true;
		}
		_selectedFirst = -1;
		_selectedSecond = -1;

		return reset;
	}

	/// <summary>
	/// Picks that aren't neighbours are cancelled with no swap. Either way both picks end up
	/// cleared, so the next tap starts a new pair.
	/// </summary>
	public void SwitchHeads()
	{
		if (!IsAdjacent())
		{
			ResetSelections();
			return;
		}

		PuzzleHead head1 = _puzzleHeads[_selectedFirst];
		PuzzleHead head2 = _puzzleHeads[_selectedSecond];

		// detect the kind of adjacenteness
		bool adjLeftRight = (_selectedFirst % 3) == (_selectedSecond % 3);

		float xOffset = 0;
		float yOffset = 0.15f;

		if (adjLeftRight) {
			xOffset = 0.15f;
			yOffset = 0.0f;
		}

		// Both calls read their partner's position and sprite before either head has moved, so the
		// values are swapped cleanly.
		head1.MoveTo(head2.GetHeadPos(), head2.GetCurrentSpriter(), xOffset, yOffset);
		head2.MoveTo(head1.GetHeadPos(), head1.GetCurrentSpriter(), -xOffset, -yOffset);

		_selectedFirst = -1;
		_selectedSecond = -1;

		if (head1.IsTargetMatched() || head2.IsTargetMatched()) {
			AppManager.GetInstance().PlaySFX("match3_hint1", false);
		}
		else {
			AppManager.GetInstance().PlaySFX("poundundead", false);
		}
	}

	public bool IsAdjacent()
	{
		if (_selectedFirst == -1 || _selectedSecond == -1)
		{
			return false;
		}
		return (_puzzleHeads[_selectedFirst]._adjacents.Contains(_selectedSecond));
	}

	public void HighlightAdjacents(int idx = -1) {
		// if we didn't specify which one was selected, then use the first selected,
		// if there isn't one just reset all heads.
		if (idx == -1) idx = _selectedFirst;

		if (idx != -1) {
			for (int i=0; i<_puzzleHeads.Count; i++) {
				if (i == idx || _puzzleHeads[idx]._adjacents.Contains(i)) {
					// this is the selected or one of its adjacents -> bring to normal color
					_puzzleHeads[i].SetStationSpriteColor(Color.white);
				}
				else {
					// this is a "far" head -> make it darker and unclickable
					_puzzleHeads[i].SetStationSpriteColor(_notAdjacentColor);
				}
			}
		}
		else {
			for (int i=0; i<_puzzleHeads.Count; i++) {
				_puzzleHeads[i].SetStationSpriteColor(Color.white);
			}		
		}
	}

	public bool AllMatch()
	{
		return _allMatch;
	}

	/// <summary>
	/// Polls again every 1.5 s until solved. The event fires only once, because later calls return
	/// at the first check.
	/// </summary>
	public void CheckAllMatches()
	{
		if (_allMatch)
		{
			return;
		}

		_allMatch = true;
		for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
		{
			if (!_puzzleHeads[i].IsMatched())
			{
				_allMatch = false;
				break;
			}
		}

		if (_allMatch)
		{
			if(_allMatchEvent != null) _allMatchEvent();
            else Debug.LogError("No All Match event");
		}
		else
		{
			// check matches again after 1.5 seconds for sure
			_schedCheckEnd._event = new ScheduledEvent.EndTimeEvent(CheckAllMatches);
			_schedCheckEnd._time = 1.5f;
			_schedCheckEnd.StartTimer();
		}
	}

	public void BuryAllGraves()
	{
		for (int i = 0 ; i < StationManager.GetInstance()._stationList.Count ; ++i)
		{
			Station station = StationManager.GetInstance()._stationList[i];
			// Stations that have no head are left alone.
			if (i < _puzzleHeads.Count)
			{
				PuzzleHead puzzleHead = _puzzleHeads[i];
				puzzleHead.HideSprites();
				if (_allMatch)
				{
					station.SetGraveState(GraveState.WITHSOIL);
					station.PlayParticle();
				}
				else 
				{
					puzzleHead.PlayParticles();
				}
			}
		}
	}

	/// <summary>
	/// The singleton instance is kept, so calling GetInstance afterwards returns this object with a
	/// null head list until CreatePuzzleHeads runs.
	/// </summary>
	public void Destroy()
	{
		if (_puzzleHeads != null)
		{
			for (int i = 0 ; i < _puzzleHeads.Count ; ++i)
			{
				_puzzleHeads[i].Destroy();
			}
			_puzzleHeads.Clear();
		}
		_puzzleHeads = null;
		if (_schedCheckEnd != null)
		{
			_schedCheckEnd.enabled = false;
			GameObject.DestroyObject(_schedCheckEnd.gameObject);
			_schedCheckEnd = null;
		}
		GameObject.DestroyObject(_parent);
	}
}
