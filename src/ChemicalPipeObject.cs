/*
 * Runs one rotatable tile of a pipe grid and passes liquid flow from tile to tile. Initialize
 * builds a table for each side, Setup loads the tile's type and rotation from level data, and a
 * click turns the sprite until its idle callback advances the stored rotation. After each change
 * the open sides are worked out again from type and rotation. A tile whose entry side is open
 * glows and pushes flow through its linked sides via ChemicalPipeConnection, which calls
 * SetEntryFlow or RemoveEntryFlow on the neighbour, so flow starts or stops in a chain; an exit
 * tile open to the right fires _OnPipeEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChemicalPipeObject : GMSpriteObject
{
    public delegate void ChemZEvent();

    private const int ROTATION_COUNT = 4;
    private const float ROTATION_ANGLE = 90.0f;

    private const float ROTATION_SPEED = 1000; //Automatically go to next angle since we have no time
	
	private const string CROSS = "cross";
	private const string ELBOW = "elbow";
	private const string LINE = "line";
	private const string BIG_SUFFIX = "big";
	private const string SMALL_SUFFIX = "";
    /// <summary>
    /// Appended to the collection name to show the glowing sprite, e.g. "elbowbig" becomes
    /// "elbowbigb".
    /// </summary>
    private const string CORRECT_SUFFIX = "b";

	private string _pipeCollectionName = string.Empty;
	
	public ChemZGridPos _gridPosition;
	public int TOP_CHANNEL_ID;
	public int LEFT_CHANNEL_ID;
	public int BOTTOM_CHANNEL_ID;
	public int RIGHT_CHANNEL_ID;

	public ChemZEvent _OnPipeEnd;
	
	private GMSpriteObject _pipeSprite;

    // <<FLOW>>
	private Dictionary<ChemicalPipeChannel, bool> _openings;
    /// <summary>
    /// Neighbour link for each side, or null where the tile has no link on that side; Initialize
    /// adds all four keys, so indexing by any side never misses.
    /// </summary>
    private Dictionary<ChemicalPipeChannel, ChemicalPipeConnection> _connections;
	
	private ChemZGridType _gridType;
	private ChemicalPipeInfo _pipeInfo;
	
	private ChemicalPipeRotation _rotation;
    private ChemicalPipeType _type;
	
	private bool _isEntry;
    private bool _isExit;
    private bool _isGlowing;
	
	/// <summary>
	/// _hasEntry and _entryPoint record the side that flow arrives from; the first side to deliver
	/// flow keeps that role until it is removed or the tile is reset.
	/// </summary>
	private bool _hasEntry;
    private ChemicalPipeChannel _entryPoint;
	
	// Called from ChemicalZGrid after we grabbed a random level
	public void Initialize(ChemZGridType gridType)
	{
		// A second call would rebuild the tables and drop the links added by InitializeConnection,
		// so it only logs and returns.
		if (_openings != null || _connections != null)
		{
			Debug.LogWarning("Warning! " + _gridType + " ChemicalPipeObject " + _gridPosition + " already initialized.");
			return;
		}
		
		_gridType = gridType;
		
		// General Openings
		_openings = new Dictionary<ChemicalPipeChannel, bool>();
		_openings.Add(ChemicalPipeChannel.TOP, false);
        _openings.Add(ChemicalPipeChannel.LEFT, false);
        _openings.Add(ChemicalPipeChannel.BOTTOM, false);
        _openings.Add(ChemicalPipeChannel.RIGHT, false);

        // Chained Connections
        _connections = new Dictionary<ChemicalPipeChannel, ChemicalPipeConnection>();
        _connections.Add(ChemicalPipeChannel.TOP, null);
        _connections.Add(ChemicalPipeChannel.LEFT, null);
        _connections.Add(ChemicalPipeChannel.BOTTOM, null);
        _connections.Add(ChemicalPipeChannel.RIGHT, null);

		_rotation = ChemicalPipeRotation.ROT_0;
		_type = ChemicalPipeType.CROSS;
        _isGlowing = false;
		
		// Searches this object and its children, inactive ones included, and keeps the first
		// sprite object whose name contains "spr_"; rotation and sprite swaps act on that object.
		GMSpriteObject[] spriteObjects = base.gameObject.GetComponentsInChildren<GMSpriteObject>(true);
		foreach(GMSpriteObject child in spriteObjects)
		{
			if (child.name.Contains("spr_"))
			{
				_pipeSprite = child;
				break;
			}
		}
		
		Assertion.AssertNotNull(_pipeSprite, "_pipeSprite");
	}

    public void InitializeConnection(ChemicalPipeConnection connection, ChemicalPipeChannel channel)
    {
        // A side that already has a link is logged but still overwritten by the new one.
        if (_connections[channel] != null)
        {
            Debug.LogWarning("Warning! " + _gridType + " ChemicalPipeObject " + _gridPosition + " already has a connection for channel " + channel.ToString());
        }

        _connections[channel] = connection;
    }

    // Called to Reset during Setup();
    public void Reset()
    {
		_openings[ChemicalPipeChannel.TOP] = false;
		_openings[ChemicalPipeChannel.LEFT] = false;
        _openings[ChemicalPipeChannel.BOTTOM] = false;
        _openings[ChemicalPipeChannel.RIGHT] = false;

        // Links are shared with neighbours, so resetting one here also clears its open state for
        // the tile on the other end.
        ResetConnection(ChemicalPipeChannel.TOP);
        ResetConnection(ChemicalPipeChannel.LEFT);
        ResetConnection(ChemicalPipeChannel.BOTTOM);
        ResetConnection(ChemicalPipeChannel.RIGHT);

        _isEntry = false;
        _isEntry = false;
        SetGlow(false);

        _hasEntry = false;
    }

    private void ResetConnection(ChemicalPipeChannel channel)
    {
        if (_connections[channel] != null)
        {
            _connections[channel].Reset();
        }
    }

    // Using the zGridPos, setup the pipe with the current randomized level data, return true if 
    // the setup succeeded, return false if there was no level to reference.
    public bool Setup(ChemicalZData data)
	{
		// A tile with no pipe info at this grid position is left untouched and reports false.
		if (!data.pipeInfo.ContainsKey(_gridPosition))
		{
			return false;
		}
		
		
		_pipeInfo = data.pipeInfo[_gridPosition];
		
		// Reset rotation just in case it was rotated over...

		_pipeSprite.transform.rotation = Quaternion.identity;


		// The entry tile is fed from its left side, so it starts with flow arriving at LEFT; every
		// other tile waits for a neighbour to feed it.
		_isEntry = data.entryPipe == _gridPosition;
        _isExit = data.exitPipe == _gridPosition;

		if (_isEntry)
		{
			_hasEntry = true;
            _entryPoint = ChemicalPipeChannel.LEFT;
		}
		else
		{
			_hasEntry = false;
		}
		
		// Order matters: openings read _type and _rotation, and connectors read openings.
		SetupType(_pipeInfo.pipeType);
		SetupRotation(_pipeInfo.pipeRotation);
		
		UpdateOpenings();
		UpdateConnectors();
		
		// Setup Callbacks;
		_onClick = RotateObject;
		// A turn takes two steps: a click starts the sprite animation and the idle callback
		// commits the new quarter turn.
		_pipeSprite._onIdle = ObjectIdle;
		_pipeSprite.rotationSpeed = ROTATION_SPEED;
        
		return true;
	}
	
	private void SetupType(ChemicalPipeType type)
	{
		_type = type;
		
		switch(type)
		{
		case ChemicalPipeType.CROSS:
			// A 2x2 grid uses the big variant, e.g. "crossbig"; other grids use plain "cross".
			_pipeCollectionName = CROSS + (_gridType == ChemZGridType.GRID_2x2? BIG_SUFFIX : string.Empty);
			break;
		case ChemicalPipeType.ELBOW:
			_pipeCollectionName = ELBOW + (_gridType == ChemZGridType.GRID_2x2? BIG_SUFFIX : string.Empty);
			break;
		case ChemicalPipeType.STRAIGHT:
			_pipeCollectionName = LINE + (_gridType == ChemZGridType.GRID_2x2? BIG_SUFFIX : string.Empty);
			break;	
		}

		_pipeSprite._sprite.SwitchSprite(_pipeCollectionName);
	}
	
	private void SetupRotation(ChemicalPipeRotation originalRotation)
	{		
		int randomOffset = 0;

        if (_type == ChemicalPipeType.ELBOW)
        {
			randomOffset = UnityEngine.Random.Range(1,3); // Randomly offset elbows by 90 or 180 degress {1,2} because we don't want them to start complete. 
        }
		else if (_type == ChemicalPipeType.CROSS)
		{
			randomOffset =1;// Offset Crosses by 90 degress {1} because we don't want them to start complete.
		}
		
		// Wraps into four quarter turns: a stored value of 3 with an offset of 2 gives (3 + 2) % 4
		// = 1, so the sprite, reset to identity in Setup, is turned 90 degrees.
		_rotation = (ChemicalPipeRotation)(((int)originalRotation + randomOffset) % ROTATION_COUNT);
		_pipeSprite.transform.Rotate(Vector3.forward, ROTATION_ANGLE * ((int)_rotation));
	}
	
	// Called either from Setup() or when the Object's idle callback
	// hits an update.
	private void UpdateConnectors()
	{
		if (!_hasEntry)
		{
			return;
		}

        // A tile glows only while its entry side is open in its current rotation.
        if (_openings[_entryPoint])
		{
			/* FLOWING */
			
            SetGlow(true);
            if (_isExit && _openings[ChemicalPipeChannel.RIGHT])
            {
                _OnPipeEnd.Invoke();

				AppManager.GetInstance().PlaySFX("microgames/putliquid", false);
            }
			
            // Each side other than the entry pushes its own open state, so a closed side stops
            // flow into the neighbour fed through it; the neighbour gets the facing side, e.g.
            // RIGHT here becomes LEFT there.
            foreach (ChemicalPipeChannel channel in _connections.Keys)
            {
                if (channel == _entryPoint)
                { 
                    continue; // Skip the entry connector
                }

                if (_connections[channel] != null)
                {
                    _connections[channel].SetConnection(this, ReverseChannel(channel), _openings[channel]);
                }
            }
		}
		else
		{
			/* NOT FLOWING */
			SetGlow(false);
            // _hasEntry stays set, so turning the tile back to an open entry side restores flow
            // without a new feed.
            CloseAllChannels();
		}
	}
	
	
	// Called on Mouse or Touch UP events to know when the grid has been clicked
	public void RotateObject(GMSpriteObject obj)
	{
		AppManager.GetInstance().PlaySFX("microgames/pipe_twist", false);


		// Synchronize Scene Rotation with Sprite Object.
		float currentRotation = ((int)_rotation) * ROTATION_ANGLE;
		if (currentRotation != _pipeSprite.transform.rotation.eulerAngles.z)
		{
			Vector3 rotate = _pipeSprite.transform.rotation.eulerAngles;
			rotate.z = currentRotation;
			_pipeSprite.transform.rotation = Quaternion.Euler(rotate);
		}
		
		// Rotation manipulations
		_pipeSprite.Rotate(ROTATION_ANGLE);
	}
	
	// Called on Object Idle CallBack when rotation has finished
	public void ObjectIdle(GMSpriteObject obj)
	{
		// Each finished sprite turn adds one quarter turn and wraps from the fourth back to the
		// first.
		_rotation = (ChemicalPipeRotation)(((int)_rotation + 1) % ROTATION_COUNT);
		
		UpdateOpenings();
		UpdateConnectors();
	}

    public void SetEntryFlow(ChemicalPipeChannel channel)
    {
        // Only the first feeding side is kept; a feed arriving later from another side is ignored.
        if (_hasEntry)
        {
            return; // Don't overwrite existing entry
        }

        _hasEntry = true;
        _entryPoint = channel;

        UpdateConnectors();
    }

    public void RemoveEntryFlow(ChemicalPipeChannel channel)
    {
        // Flow removed from any other side is ignored, because that side was not feeding this
        // tile.
        if (_hasEntry && channel == _entryPoint)
        {
            _hasEntry = false;

			SetGlow(false);
            CloseAllChannels();
        }
    }

    private void CloseAllChannels() 
    {
        foreach (ChemicalPipeChannel channel in _connections.Keys)
        {
            // The entry side is left alone so the feeding neighbour's link is not closed from this
            // end.
            if (channel == _entryPoint)
            {
                continue; // Skip the entry connector
            }

            if (_connections[channel] != null)
            {
                _connections[channel].SetConnection(this, ReverseChannel(channel), false);
            }
        }
    }

    private void SetGlow(bool glow)
    {
        if (glow == _isGlowing)
        {
            return; // Same state, don't update
        }

        _isGlowing = glow;
        // Switches between the base sprite and the glowing sprite of the current collection.
        _pipeSprite._sprite.SwitchSprite(_pipeCollectionName + (_isGlowing? CORRECT_SUFFIX : string.Empty));
    }

	private void UpdateOpenings()
	{
		_openings[ChemicalPipeChannel.TOP] = IsOpen(_type, ChemicalPipeChannel.TOP, _rotation);
		_openings[ChemicalPipeChannel.LEFT] = IsOpen(_type, ChemicalPipeChannel.LEFT, _rotation);
        _openings[ChemicalPipeChannel.BOTTOM] = IsOpen(_type, ChemicalPipeChannel.BOTTOM, _rotation);
        _openings[ChemicalPipeChannel.RIGHT] = IsOpen(_type, ChemicalPipeChannel.RIGHT, _rotation);
	}

    /// <summary>
    /// Checks whether the unrotated pipe shape is open on the side that the rotation brings round
    /// to the requested side.
    /// </summary>
    private static bool IsOpen(ChemicalPipeType type, ChemicalPipeChannel side, ChemicalPipeRotation rotation)
    { 
        // Get the rotated opeing side and then check it we can go through
        return IsOpen(type, GetChannelWithRotation(side, rotation));
    }

    private static bool IsOpen(ChemicalPipeType type, ChemicalPipeChannel side)
    {
        switch (type)
        {
            case ChemicalPipeType.CROSS:
                return true; // All open
            case ChemicalPipeType.ELBOW:
                // Unrotated shapes: an elbow opens TOP and RIGHT, a straight opens LEFT and RIGHT,
                // and a cross opens all four.
                return side == ChemicalPipeChannel.TOP || side == ChemicalPipeChannel.RIGHT;
            case ChemicalPipeType.STRAIGHT:
                return side == ChemicalPipeChannel.LEFT || side == ChemicalPipeChannel.RIGHT;
            default:
                return false; // None open, default case
        }
    }

    private static ChemicalPipeChannel GetChannelWithRotation(ChemicalPipeChannel originalSide, ChemicalPipeRotation rotation)
    {
        // Works on the enum's integer values: ROT_90 adds 3, ROT_180 adds 2 and ROT_270 adds 1,
        // each modulo 4; under ROT_90 a side with value 1 maps to (3 + 1) % 4 = 0.
        switch (rotation)
        {
            case ChemicalPipeRotation.ROT_0:
                return originalSide;
            case ChemicalPipeRotation.ROT_90:  // 1 cycle clockwise, go back a cycle.
                return GetChannelWithRotation(3, (int)originalSide);
            case ChemicalPipeRotation.ROT_180: // 2 cycles clockwise, go back 2 cycles -> Representation of GetChannelWithRotation(2, side)
                return GetChannelWithRotation(2, (int)originalSide);
            case ChemicalPipeRotation.ROT_270: // 3 cycles clockwise, go back 3 cycles -> Same as rotating one clockwise cycle
                return GetChannelWithRotation(1, (int)originalSide);
            default:
                return originalSide;
        }
    }

    private static ChemicalPipeChannel GetChannelWithRotation(int rotationTicks, int rotationOffset)
    {
        // Casts the wrapped sum back to the channel enum.
        return (ChemicalPipeChannel)((rotationTicks + rotationOffset) % ROTATION_COUNT);
    }

	private static ChemicalPipeChannel ReverseChannel(ChemicalPipeChannel source)
	{
		// Gives the side from which a neighbour sees this edge; any value not among the first
		// three maps to LEFT.
		switch (source)
		{
			case ChemicalPipeChannel.TOP:
				return ChemicalPipeChannel.BOTTOM;
			case ChemicalPipeChannel.LEFT:
				return ChemicalPipeChannel.RIGHT;
			case ChemicalPipeChannel.BOTTOM:
				return ChemicalPipeChannel.TOP;
			case ChemicalPipeChannel.RIGHT:
			default:
				return ChemicalPipeChannel.LEFT;
		}
	}
}
