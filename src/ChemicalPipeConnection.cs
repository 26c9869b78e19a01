/// <summary>
/// Links two pipe pieces across one shared edge and passes flow between them. The first piece is
/// given at construction and the second by SetSecondaryConnection, which will not replace one
/// already set. SetConnection tells the piece that is not the caller to gain or lose its entry
/// flow, but only when the open state changes.
/// </summary>
public class ChemicalPipeConnection
{

	private int _id;

	private bool _open;

	private ChemicalPipeObject _connection1;
	private ChemicalPipeObject _connection2;

	public ChemicalPipeConnection(ChemicalPipeObject firstConnection, int connectionID)
	{
		_id = connectionID;
		_connection1 = firstConnection;
		_open = false;
	}

	public int ID
	{
		get { return _id; }
	}

	public ChemicalPipeObject Connection1
	{
		get { return _connection1; }
	}
	public ChemicalPipeObject Connection2
	{
		get { return _connection2; }
	}

	public void SetSecondaryConnection(ChemicalPipeObject secondConnection)
	{
		if (_connection2 != null)
		{
			UnityEngine.Debug.LogWarning("Warning! ChemicalPipeConnection " + _id + "already has a secondary pipe object. Check your editor values.");
			return;
		}

		_connection2 = secondConnection;
	}
	
	public void SetConnection(ChemicalPipeObject source, ChemicalPipeChannel reversedChannel, bool open)
	{
		// Skipping an unchanged state also stops the two pieces from calling each other back
		// without end.
		if (_open == open)
		{
			return; // Same state, no need to update
		}
		
		_open = open;

		if (source != _connection1)
		{
			if (open)
			{
				_connection1.SetEntryFlow(reversedChannel);
			}
			else
			{
				_connection1.RemoveEntryFlow(reversedChannel);
			}
		}

		if (source != _connection2)
		{
			if (open)
			{
				_connection2.SetEntryFlow(reversedChannel);
			}
			else
			{
				_connection2.RemoveEntryFlow(reversedChannel);
			}
		}
	}

	public void Reset()
	{
		_open = false;
	}
}
