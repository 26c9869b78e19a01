/*
 * Loads graveyard-mode tables for zombies, stations, main characters and assistants, plus two
 * string-keyed integer constant tables, from the "Data/gmData" XML resource, and writes them back
 * to an asset file. The constructor creates the dictionaries and calls Load, which first calls
 * Reset and then reads the children of the first GMData node by position: zombies, stations, main
 * characters, game constants, then optional graveyard constants and assistants. Save emits the
 * sections in that same order, so a saved file loads back correctly. The public Add, Remove and
 * Get methods edit the tables in memory between Load and Save.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Manages the graveyard mode data.
/// Handles loading and saving.
/// </summary>
public class GMDataManager 
{
	//----------------Attributes----------------
	//--------Public--------
	public Dictionary<int, ZombieData>		_zombieDatabase;
	public Dictionary<int, StationData> 	_stationDatabase;
	public Dictionary<int, AssistantData>	_assistantDatabase;
	public Dictionary<int, MainCharacterData> _mainCharDatabase;
	/// <summary>
	/// Reset never clears this table, and LoadConstantsData keeps the first value seen for a key.
	/// Values from an earlier Load therefore survive a reload.
	/// </summary>
	public Dictionary<string, int>			_gameConstants;
	/// <summary>
	/// Unlike _gameConstants, this table is cleared on every Reset, so a reload replaces its
	/// contents.
	/// </summary>
	public Dictionary<string, int>			_graveyardConstants;

	//--------Private--------
	private static GMDataManager SINGLE_INSTANCE = null;

	//----------------Constructors----------------
	public GMDataManager( ) 
	{
		//initialize class variables
		_zombieDatabase 	= new Dictionary<int, ZombieData>( );
		_stationDatabase 	= new Dictionary<int, StationData>( );
		_assistantDatabase 	= new Dictionary<int, AssistantData>( );
		_mainCharDatabase 	= new Dictionary<int, MainCharacterData>( );
		_gameConstants 		= new Dictionary<string, int>( );
		_graveyardConstants = new Dictionary<string, int>( );

		//Load all graveyard data
		Load( );
	}

	//----------------Public Methods----------------
	public static GMDataManager GetInstance( ) 
	{
		// return the single instance if it is not null
		if ( SINGLE_INSTANCE == null )
		{
			// The first call builds the instance, and the constructor reads the XML file. Loading
			// cost and any parse exception therefore land on whichever caller touches GetInstance
			// first.
			SINGLE_INSTANCE = new GMDataManager( );
		}

		return SINGLE_INSTANCE;
	}

	// ReSet internal values
	public void Reset( ) 
	{
		// Each entity table is cleared so that Load rebuilds it instead of merging into old
		// entries.
		_zombieDatabase.Clear( );
		_stationDatabase.Clear( );
		_assistantDatabase.Clear( );
		_mainCharDatabase.Clear( );

		// Only the graveyard constants are cleared here. _gameConstants is left as it is.
		_graveyardConstants.Clear( );

		// add assistant data with id from 1 to 5
		for ( int i = 1; i <= 5; i++ )
		{
			AssistantData tempAsst = new AssistantData( );
			tempAsst._ID = i;
			_assistantDatabase.Add( i, tempAsst );
		}
	}

	/// <summary>
	/// Loads GMData from an XML file.
	/// </summary>
	public void Load( )
	{
		// Runs before the read, so a failed or empty read still leaves the tables reset with the
		// five seeded assistants.
		Reset( );

		//get all the pertinent nodes from the XML doc
		XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml( "Data/gmData", "GMData" );

		//check to see if we actually found any nodes on the specified path
		if ( nodes.Count == 0 )
		{
			Debug.Log( "Loading of file gmData was cancelled, no nodes seen." );
			return;
		}

		//load zombie data
		XmlNode zombieNode = nodes[0].ChildNodes[0];
		LoadZombieData( zombieNode );

		//load station Data
		XmlNode stationNode = nodes[0].ChildNodes[1];
		LoadStationData( stationNode );

		//load maincharacterdata
		XmlNode mainCharNode = nodes[0].ChildNodes[2];
		LoadMainCharacterData( mainCharNode );

		//loads up the constants for the game.
		XmlNode constantsNode = nodes[0].ChildNodes[3];
		LoadConstantsData( constantsNode );

		//load graveyard constants
		if ( nodes[0].ChildNodes.Count > 4 )
		{
			XmlNode graveyardConstantsNode = nodes[0].ChildNodes[4];
			LoadGraveyardData( graveyardConstantsNode );
		}

		//load assistant data
		if ( nodes[0].ChildNodes.Count > 5 )
		{
			XmlNode assistantNode = nodes[0].ChildNodes[5];
			LoadAssistantData( assistantNode );
		}
	}

	public void Save( )
	{
		Debug.Log( "SAVING" );
		
		XmlWriterSettings settings = new XmlWriterSettings( );
		settings.Indent = true;
		settings.Encoding = Encoding.UTF8;
		// The path is relative to the process working directory and points inside the project's
		// asset folder.
		string path = "Assets/Game/Resources/Data/gmData.xml";
		// The writer is created outside the try block. If Create throws, there is nothing to
		// close.
		XmlWriter writer = XmlWriter.Create( path, settings );
		
		try
		{
			writer.WriteStartDocument( );
			writer.WriteStartElement( "GMData" );
		
			WriteZombieData( writer );
			WriteStationData( writer );
			WriteMainCharData( writer );
			// Writes both the GameConstants and GraveyardConstants elements, which puts
			// AssistantData at child index 5, the position Load expects.
			WriteGameConstants( writer );
			WriteAssistantData( writer );
			
			writer.WriteEndElement( );
			writer.WriteEndDocument( );
			
		}
		finally 
		{
			// Close the writer
			writer.Close( );
		}
	}

	/// <summary>
	/// The attribute names here must match the ones LoadZombieData reads. Renaming one side breaks
	/// reloading a saved file.
	/// </summary>
	private void WriteZombieData( XmlWriter writer )
	{
		writer.WriteStartElement( "ZombieData" );
		
		foreach ( int zombieId in _zombieDatabase.Keys )
		{
			ZombieData tempZombie = _zombieDatabase[zombieId];
			
			writer.WriteStartElement( @"Zombie" );
			WriterUtils.WriteAttribute( writer, "id", tempZombie._ID.ToString( ) );
			WriterUtils.WriteAttribute( writer, "nameID", tempZombie._nameID );
			WriterUtils.WriteAttribute( writer, "speed", tempZombie._speed.ToString( ) );
			
			// _startPatience is stored under "patience" and _patienceRate under "patiencerate",
			// the keys the loader reads back.
			WriterUtils.WriteAttribute( writer, "patience", tempZombie._startPatience.ToString( ) );
			WriterUtils.WriteAttribute( writer, "patiencerate", tempZombie._patienceRate.ToString( ) );
			// Both chance values use the invariant culture, matching the float.Parse calls in
			// LoadZombieData.
			WriterUtils.WriteAttribute( writer, "messChance", tempZombie._messChance.ToString( CultureInfo.InvariantCulture ) );
			WriterUtils.WriteAttribute( writer, "mysteryChance", tempZombie._mysteryCrate.ToString( CultureInfo.InvariantCulture ) );
			WriterUtils.WriteAttribute( writer, "tip", tempZombie._tip.ToString( ) );
			
			// The enum is written as its integer value and restored at load with a cast from int.
			WriterUtils.WriteAttribute( writer, "awakeType", ((int)tempZombie._awakeType).ToString( ) );
			WriterUtils.WriteAttribute( writer, "escapeTime", tempZombie._escapeTime.ToString( ) );
			WriterUtils.WriteAttribute( writer, "health", tempZombie._numHealthPoints.ToString( ) );
			WriterUtils.WriteAttribute( writer, "width", tempZombie._sizeX.ToString( ) );
			WriterUtils.WriteAttribute( writer, "height", tempZombie._sizeY.ToString( ) );
			WriterUtils.WriteAttribute( writer, "sfx_wakeup", tempZombie._sfxWakeUp );
			WriterUtils.WriteAttribute( writer, "sfx_hit", tempZombie._sfxHit );
			WriterUtils.WriteAttribute( writer, "sfx_escape", tempZombie._sfxEscape );
			
			writer.WriteEndElement( );
		}
		
		writer.WriteEndElement( );
	}

	private void WriteStationData( XmlWriter writer )
	{
		writer.WriteStartElement( "StationData" );

		foreach ( int stationId in _stationDatabase.Keys )
		{
			StationData tempStation = _stationDatabase[stationId];

			writer.WriteStartElement( @"Station" );
			WriterUtils.WriteAttribute( writer, "id", tempStation._ID.ToString( ) );
			WriterUtils.WriteAttribute( writer, "nameID", tempStation._nameID );
			WriterUtils.WriteAttribute( writer, "time", tempStation._time.ToString( ) );
			WriterUtils.WriteAttribute( writer, "sfx", tempStation._sfx );
			writer.WriteEndElement( );
		}

		writer.WriteEndElement( );
	}

	/// <summary>
	/// Each Character element uses the attribute names read by LoadMainCharacterData.
	/// </summary>
	private void WriteMainCharData( XmlWriter writer )
	{
		writer.WriteStartElement( "MainCharacterData" );

		foreach ( int mainCharId in _mainCharDatabase.Keys )
		{
			MainCharacterData tempMainChar = _mainCharDatabase[mainCharId];

			writer.WriteStartElement( @"Character" );
			WriterUtils.WriteAttribute( writer, "id", tempMainChar._ID.ToString( ) );
			WriterUtils.WriteAttribute( writer, "nameID", tempMainChar._nameID );
			WriterUtils.WriteAttribute( writer, "walkspeed", tempMainChar._walkSpeed.ToString( ) );
			// _attackStrength is stored under the key "attackspeed". The loader reads that same
			// key, so both sides must change together.
			WriterUtils.WriteAttribute( writer, "attackspeed", tempMainChar._attackStrength.ToString( ) );
			WriterUtils.WriteAttribute( writer, "health", tempMainChar._health.ToString( ) );
			WriterUtils.WriteAttribute( writer, "maxTasks", tempMainChar._maxQueueTasks.ToString( ) );
			WriterUtils.WriteAttribute( writer, "spriter", tempMainChar._spriter );
			writer.WriteEndElement( );
		}

		writer.WriteEndElement( );
	}

	/// <summary>
	/// Both constant tables use the same constant/key/value layout and differ only in their
	/// wrapping element.
	/// </summary>
	private void WriteGameConstants( XmlWriter writer )
	{
		writer.WriteStartElement( "GameConstants" );

		foreach ( string key in _gameConstants.Keys )
		{
			writer.WriteStartElement( @"constant" );
			WriterUtils.WriteAttribute( writer, "key", key );
			WriterUtils.WriteAttribute( writer, "value", _gameConstants[key].ToString( ) );
			writer.WriteEndElement( );
		}

		writer.WriteEndElement( );

		writer.WriteStartElement( "GraveyardConstants" );

		foreach ( string key in _graveyardConstants.Keys )
		{
			writer.WriteStartElement( @"constant" );
			WriterUtils.WriteAttribute( writer, "key", key );
			WriterUtils.WriteAttribute( writer, "value", _graveyardConstants[key].ToString( ) );
			writer.WriteEndElement( );
		}

		writer.WriteEndElement( );
	}

	/// <summary>
	/// Towns and levels are stored as single strings built by AssistantData. LoadAssistantData
	/// parses them back with SetTownList and SetLevelIdxList.
	/// </summary>
	private void WriteAssistantData( XmlWriter writer )
	{
		Debug.Log ("WriteAssistantData");
		writer.WriteStartElement( "AssistantData" );
		
		foreach ( int assistantId in _assistantDatabase.Keys )
		{
			AssistantData tempAssistant = _assistantDatabase[assistantId];
			
			writer.WriteStartElement( @"Assistant" );
			WriterUtils.WriteAttribute( writer, "id", tempAssistant._ID.ToString( ) );				
			WriterUtils.WriteAttribute( writer, "townId", tempAssistant._enterTownID.ToString( ) );
			WriterUtils.WriteAttribute( writer, "levelIdx", tempAssistant._enterLevelIndex.ToString( ) );
			WriterUtils.WriteAttribute( writer, "speed", tempAssistant._walkSpeed.ToString( ) );
			WriterUtils.WriteAttribute( writer, "walktime", tempAssistant._walkTime.ToString( ) );
			WriterUtils.WriteAttribute( writer, "towns", tempAssistant.GetTownString( ) );
			WriterUtils.WriteAttribute( writer, "levels", tempAssistant.GetLevelString( ) );

			writer.WriteEndElement( );
		}
		
		writer.WriteEndElement( );
	}

	/// <summary>
	/// Each child must be an element with every required attribute. A missing one makes
	/// GetNamedItem return null, and reading .Value then throws, so the rest of the load is
	/// aborted. The int fields go through int.Parse with the current culture.
	/// </summary>
	private void LoadZombieData( XmlNode zombieDataNode )
	{
		for ( int i = 0; i < zombieDataNode.ChildNodes.Count; i++ )
		{
			ZombieData tempZombieData = new ZombieData( );

			XmlNode node = zombieDataNode.ChildNodes[i];

			tempZombieData._ID 				= int.Parse( node.Attributes.GetNamedItem( "id" ).Value );
			tempZombieData._nameID 			= node.Attributes.GetNamedItem( "nameID" ).Value;
			tempZombieData._speed 			= int.Parse( node.Attributes.GetNamedItem( "speed" ).Value );
			tempZombieData._startPatience 	= int.Parse( node.Attributes.GetNamedItem( "patience" ).Value );
			// "patiencerate" is optional. When it is absent, the field keeps whatever value the
			// ZombieData constructor gives it.
			if ( node.Attributes.GetNamedItem( "patiencerate" ) != null )
			{
				tempZombieData._patienceRate = int.Parse( node.Attributes.GetNamedItem( "patiencerate" ).Value );
			}

			// float.Parse and ToString both use the invariant culture, so the file always uses a
			// dot decimal separator.
			tempZombieData._messChance 		= float.Parse( node.Attributes.GetNamedItem( "messChance" ).Value, CultureInfo.InvariantCulture );
			// "mysteryChance" is optional in the same way, and its value is parsed with the
			// invariant culture like messChance.
			if ( node.Attributes.GetNamedItem( "mysteryChance" ) != null )
			{
				tempZombieData._mysteryCrate = float.Parse( node.Attributes.GetNamedItem( "mysteryChance" ).Value, CultureInfo.InvariantCulture );
			}
			tempZombieData._tip 			= int.Parse( node.Attributes.GetNamedItem( "tip" ).Value );
			// The cast does not check the number, so an integer with no named AwakeType member is
			// stored as it is.
			tempZombieData._awakeType 		= (AwakeType) ( int.Parse( node.Attributes.GetNamedItem( "awakeType" ).Value ) );
			tempZombieData._escapeTime 		= int.Parse( node.Attributes.GetNamedItem( "escapeTime" ).Value );
			tempZombieData._numHealthPoints = int.Parse( node.Attributes.GetNamedItem( "health" ).Value );
			tempZombieData._sizeX 			= int.Parse( node.Attributes.GetNamedItem( "width" ).Value );
			tempZombieData._sizeY 			= int.Parse( node.Attributes.GetNamedItem( "height" ).Value );
			tempZombieData._sfxWakeUp		= node.Attributes.GetNamedItem( "sfx_wakeup" ).Value;
			tempZombieData._sfxHit			= node.Attributes.GetNamedItem( "sfx_hit" ).Value;
			tempZombieData._sfxEscape		= node.Attributes.GetNamedItem( "sfx_escape" ).Value;

			// Two entries with the same id leave only the later one, because AddZombieData
			// overwrites.
			AddZombieData( tempZombieData );
		}
	}

	private void LoadStationData( XmlNode stationDataNode )
	{
		for ( int i = 0; i < stationDataNode.ChildNodes.Count; i++ )
		{
			StationData tempStationData = new StationData( );

			XmlNode node = stationDataNode.ChildNodes[i];

			tempStationData._ID 	= int.Parse( node.Attributes.GetNamedItem( "id" ).Value );
			tempStationData._nameID	= node.Attributes.GetNamedItem( "nameID" ).Value;
			tempStationData._time	= int.Parse( node.Attributes.GetNamedItem( "time" ).Value );
			// "sfx" is optional. Without it, _sfx keeps its constructor default.
			if ( node.Attributes.GetNamedItem( "sfx" ) != null )
			{
				tempStationData._sfx = node.Attributes.GetNamedItem( "sfx" ).Value;
			}

			AddStationData( tempStationData );
		}
	}

	private void LoadMainCharacterData( XmlNode mainCharDataNode )
	{
		for ( int i = 0; i < mainCharDataNode.ChildNodes.Count; i++ )
		{
			MainCharacterData tempMainCharData = new MainCharacterData( );

			XmlNode node = mainCharDataNode.ChildNodes[i];

			tempMainCharData._ID 				= int.Parse( node.Attributes.GetNamedItem( "id" ).Value );
			tempMainCharData._nameID 			= node.Attributes.GetNamedItem( "nameID" ).Value;
			tempMainCharData._walkSpeed 		= int.Parse( node.Attributes.GetNamedItem( "walkspeed" ).Value );
			// The "attackspeed" attribute fills _attackStrength, mirroring WriteMainCharData.
			tempMainCharData._attackStrength 	= int.Parse( node.Attributes.GetNamedItem( "attackspeed" ).Value );
			tempMainCharData._health 			= int.Parse( node.Attributes.GetNamedItem( "health" ).Value );
			tempMainCharData._maxQueueTasks 	= int.Parse( node.Attributes.GetNamedItem( "maxTasks" ).Value );
			tempMainCharData._spriter 			= node.Attributes.GetNamedItem( "spriter" ).Value;

			AddMainCharacter( tempMainCharData );
		}
	}
	
	/// <summary>
	/// Constants are read from key/value attribute pairs, and each value must parse as an int.
	/// </summary>
	private void LoadConstantsData( XmlNode constantsNode )
	{
		for( int i = 0; i < constantsNode.ChildNodes.Count; i++ )
		{
			XmlNode constantNode = constantsNode.ChildNodes[i];

			string key = constantNode.Attributes.GetNamedItem( "key" ).Value;
			int val = int.Parse( constantNode.Attributes.GetNamedItem( "value" ).Value );

			// If a key appears twice, the first value is kept and later ones are dropped. The
			// entity tables do the opposite, where the last entry wins.
			if ( _gameConstants.ContainsKey( key ) == false )
			{
				_gameConstants.Add( key, val );
			}
		}
	}

	private void LoadGraveyardData( XmlNode graveyardNode )
	{
		for( int i = 0; i < graveyardNode.ChildNodes.Count; i++ )
		{
			XmlNode graveyardConstantsNode = graveyardNode.ChildNodes[i];
			
			string key = graveyardConstantsNode.Attributes.GetNamedItem( "key" ).Value;
			int val = int.Parse( graveyardConstantsNode.Attributes.GetNamedItem( "value" ).Value );
			
			// Same first-value-wins rule as the game constants. Because Reset cleared this table,
			// only duplicates within the file are affected.
			if ( _graveyardConstants.ContainsKey( key ) == false )
			{
				_graveyardConstants.Add( key, val );
			}
		}
	}

	private void LoadAssistantData( XmlNode asstNode )
	{
		for ( int i = 0; i < asstNode.ChildNodes.Count; i++ )
		{
			AssistantData tempAsstData = new AssistantData( );
			
			XmlNode node = asstNode.ChildNodes[i];
			
			tempAsstData._ID 				= int.Parse( node.Attributes.GetNamedItem( "id" ).Value );
			tempAsstData._enterTownID 		= int.Parse( node.Attributes.GetNamedItem( "townId" ).Value );
			tempAsstData._enterLevelIndex 	= int.Parse( node.Attributes.GetNamedItem( "levelIdx" ).Value );
			tempAsstData._walkSpeed 		= int.Parse( node.Attributes.GetNamedItem( "speed" ).Value );
			tempAsstData._walkTime 			= int.Parse( node.Attributes.GetNamedItem( "walktime" ).Value );
			string towns 					= node.Attributes.GetNamedItem( "towns" ).Value;
			string levels 					= node.Attributes.GetNamedItem( "levels" ).Value;
			// The raw attribute strings are handed to AssistantData, which owns their format.
			tempAsstData.SetTownList( towns );
			tempAsstData.SetLevelIdxList( levels );
			
			// Replaces the placeholder assistant with the same id from Reset. IDs above 5 are
			// added as new entries.
			AddAssistantData( tempAsstData );
		}
	}
	
	/// <summary>
	/// Adds a zombie's data to the GMData.
	/// </summary>
	/// <param name='zdata'>
	/// Zdata.
	/// </param>
	public void AddZombieData( ZombieData zdata )
	{
		// Works as an insert-or-replace keyed by the object's own _ID. Changing _ID on an object
		// after adding it does not move it to a new key.
		if ( _zombieDatabase.ContainsKey( zdata._ID ) == true )
		{
			// change the value if contains
			_zombieDatabase[zdata._ID] = zdata;
		}
		else
		{
			// add if not contains
			_zombieDatabase.Add( zdata._ID, zdata );
		}
	}

	/// <summary>
	/// Removes a zombie from the GMDataManager.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void RemoveZombie( int id )
	{
		// Removing an ID that is not present does nothing.
		if ( _zombieDatabase.ContainsKey( id ) == true )
		{
			_zombieDatabase.Remove( id );
		}
	}

	/// <summary>
	/// Retrives the zombie's data.
	/// </summary>
	/// <returns>
	/// The zombie data.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public ZombieData GetZombieData( int id )
	{
		// Returns null for an unknown ID, so callers must check the result before using it.
		if ( _zombieDatabase.ContainsKey( id ) == true )
		{
			return _zombieDatabase[id];
		}

		return null;
	}

	/// <summary>
	/// Adds a station's data to the GMData.
	/// </summary>
	/// <param name='sdata'>
	/// Sdata.
	/// </param>
	public void AddStationData( StationData sdata )
	{
		if ( _stationDatabase.ContainsKey( sdata._ID ) == true )
		{
			// change the value if contains
			_stationDatabase[sdata._ID] = sdata;
		}
		else
		{
			// add if not contains
			_stationDatabase.Add( sdata._ID, sdata );
		}
	}

	/// <summary>
	/// Removes a station from the GMDataManager.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void RemoveStation( int id )
	{
		if ( _stationDatabase.ContainsKey( id ) == true )
		{
			_stationDatabase.Remove( id );
		}
	}

	public void AddAssistantData( AssistantData data )
	{
		// Same insert-or-replace rule as the other Add methods. Save writes whatever this table
		// holds, seeded placeholders included.
		if ( _assistantDatabase.ContainsKey ( data._ID ) == true )
		{
			_assistantDatabase[data._ID] = data;
		}
		else
		{
			_assistantDatabase.Add( data._ID, data );
		}
	}

	/// <summary>
	/// Retrives the station's data.
	/// </summary>
	/// <returns>
	/// The station data.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public StationData GetStationData( int id )
	{
		if ( _stationDatabase.ContainsKey( id ) == true )
		{
			return _stationDatabase[id];
		}
		
		return null;
	}

	/// <summary>
	/// Adds the main character to the main character database.
	/// </summary>
	/// <param name="mdata">The main character data.</param>
	public void AddMainCharacter( MainCharacterData mdata )
	{
		if ( _mainCharDatabase.ContainsKey( mdata._ID ) == true )
		{
			_mainCharDatabase[mdata._ID] = mdata;
		}
		else
		{
			_mainCharDatabase.Add( mdata._ID, mdata );
		}
	}

	/// <summary>
	/// Removes the main character.
	/// </summary>
	/// <param name="id">The identifier.</param>
	public void RemoveMainCharacter( int id )
	{
		if ( _mainCharDatabase.ContainsKey( id ) == true )
		{
			_mainCharDatabase.Remove( id );
		}
	}

	/// <summary>
	/// Gets the main character.
	/// </summary>
	/// <returns>The main character.</returns>
	/// <param name="id">The identifier.</param>
	public MainCharacterData GetMainCharacterData( int id )
	{
		if ( _mainCharDatabase.ContainsKey( id ) == true )
		{
			return _mainCharDatabase[id];
		}
		
		return null;
	}

	/// <summary>
	/// Gets the game constant.
	/// </summary>
	/// <returns>The game constant.</returns>
	/// <param name="key">The key.</param>
	public int GetGameConstant( string key )
	{
		if ( _gameConstants.ContainsKey( key ) )
		{
			return _gameConstants[key];
		}

		// -1 marks a missing key. A constant stored with the value -1 cannot be told apart from an
		// absent one.
		return -1;
	}

	public int GetGraveyardConstant( string key )
	{
		if ( _graveyardConstants.ContainsKey( key ) )
		{
			return _graveyardConstants[key];
		}
		
		// Uses the same -1 convention for missing graveyard constants. Every key returns -1 when
		// the file had no graveyard section.
		return -1;
	}
}
