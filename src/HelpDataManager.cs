using UnityEngine;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// A manager for Help data. 
/// Handles loading and saving.
/// </summary>
public class HelpDataManager
{
	//----------------Attributes----------------
	//--------Public--------
	public Dictionary<int, HelpData> _helpDatabase;
	
	//----------------Constructors----------------
	public HelpDataManager( ) 
	{
		// The database must exist and be empty before Load, because Load uses Dictionary.Add,
		// which throws on an id already present.
		Initialize( );
		
		//Load all the help data
		Load( );
	}
	
	//----------------Public Methods----------------
	//--------Private--------
	private static HelpDataManager SINGLE_INSTANCE = null;
	
	/// <summary>
	/// Gets the instance of the HelpDataManager.
	/// </summary>
	/// <returns>
	/// The instance.
	/// </returns>
	public static HelpDataManager GetInstance( ) 
	{
		// return the single instance if it is not null
		if ( SINGLE_INSTANCE == null )
		{
			// Lazy singleton without locking; the first access parses the help file.
			SINGLE_INSTANCE = new HelpDataManager( );
		}
		
		return SINGLE_INSTANCE;
	}

	public void Initialize( )
	{
		if ( _helpDatabase == null )
		{
			_helpDatabase = new Dictionary<int, HelpData>( );
		}
		_helpDatabase.Clear( );
	}

	/// <summary>
	/// Loads the help data from XML doc.
	/// </summary>
	public void Load( )
	{
		//get all the pertinent nodes from the XML doc
		XmlNodeList nodes = XMLReaderUtils.GetMainNodesUtf8Xml( "Data/helpData", "HowToPlay" );

		//check to see if we actually found any nodes on the specified path
		if (nodes.Count == 0)
		{
			// The message names a different file than the one read, so search the log for this
			// text rather than for helpData.
			Debug.Log( "Loading of file Data/sideQuests was cancelled, no nodes seen." );
			return;
		}

		XmlNode mainNode = nodes[0];
		// Each child of the root is one help page. Each grandchild is one illustrated step with
		// text, image and collection attributes, all required.
		for ( int i = 0; i < mainNode.ChildNodes.Count; i ++ )
		{
			XmlNode helpNode = mainNode.ChildNodes[i];
			HelpData data = new HelpData( );
			data._ID = int.Parse( helpNode.Attributes.GetNamedItem( "id" ).Value );
			data._titleID = helpNode.Attributes.GetNamedItem( "title" ).Value;
			// The count attribute is read as given and not checked against the actual number of
			// node children. Save rewrites it from the real node count.
			data._nodeCount = int.Parse( helpNode.Attributes.GetNamedItem( "count" ).Value );

			// add help nodes
			for ( int j = 0; j < helpNode.ChildNodes.Count; j ++ )
			{
				XmlNode subNode = helpNode.ChildNodes[j];
				HelpNode helpNodeData = new HelpNode( );
				// The index assigned here is the page position i, not the step position j, and
				// this object is never added to the page.
				helpNodeData._index = i;
				string textID = subNode.Attributes.GetNamedItem( "text" ).Value;
				string image = subNode.Attributes.GetNamedItem( "image" ).Value;
				string collection = subNode.Attributes.GetNamedItem( "collection" ).Value;
				data.AddHelpNode( textID, image, collection );
			}

			// add help data to database
			_helpDatabase.Add( data._ID, data );
		}
	}
	
	public void Save( )
	{
		XmlWriterSettings settings = new XmlWriterSettings( );
		settings.Indent = true;
		settings.Encoding = System.Text.Encoding.UTF8;
		string path = "Assets/Game/Resources/Data/helpData.xml";
		XmlWriter writer = XmlWriter.Create( path, settings );
		
		try
		{
			writer.WriteStartDocument( );
			writer.WriteStartElement( "HowToPlay" );

			// Pages are written in dictionary enumeration order, which is not guaranteed to be id
			// order.
			foreach ( int hId in _helpDatabase.Keys )
			{
				HelpData hData = _helpDatabase[hId];
				SaveHelpData( writer, hData );
			}

			writer.WriteEndElement( );
			writer.WriteEndDocument( );
		}
		finally 
		{
			// Close the writer
			writer.Close( );
		}
	}

	private void SaveHelpData( XmlWriter writer, HelpData data )
	{
		// Null entries are skipped silently rather than writing an empty element.
		if ( writer == null || data == null )
		{
			return;
		}

		writer.WriteStartElement( "helpdata" );
		WriterUtils.WriteAttribute( writer, "id", data._ID.ToString( ) );
		WriterUtils.WriteAttribute( writer, "title", data._titleID );
		WriterUtils.WriteAttribute( writer, "count", data._helpNodes.Count.ToString( ) );

		for ( int i = 0; i < data._helpNodes.Count; i ++ )
		{
			writer.WriteStartElement( "node" );
			WriterUtils.WriteAttribute( writer, "text", data._helpNodes[i]._textID );
			WriterUtils.WriteAttribute( writer, "image", data._helpNodes[i]._image );
			WriterUtils.WriteAttribute( writer, "collection", data._helpNodes[i]._collection );
			writer.WriteEndElement( );
		}
		writer.WriteEndElement( );
	}
	
	/// <summary>
	/// Adds a new help data entry.
	/// </summary>
	/// <returns>
	/// The help data.
	/// </returns>
	public HelpData AddHelpData( )
	{
		HelpData data = new HelpData( );
		int tempId = 1;
		// Picks one more than the largest existing id, or 1 when the table is empty. For example,
		// keys {1, 4, 2} give 5. Gaps left by removals are never reused.
		foreach ( int id in _helpDatabase.Keys )
		{
			if ( tempId <= id )
			{
				tempId = id + 1;
			}
		}
		data._ID = tempId;
		// The placeholder title is unique because it embeds the new id, as in NEW_HELP_5.
		data._titleID = "NEW_HELP_" + tempId;

		_helpDatabase.Add( tempId, data );

		return data;
	}
	
	/// <summary>
	/// Removes the help data.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void RemoveHelpData( int id )
	{
		if ( _helpDatabase.ContainsKey( id ) == true )
		{
			_helpDatabase.Remove( id );
		}
	}
	
	/// <summary>
	/// Gets the help data with the specified id.
	/// </summary>
	/// <returns>
	/// The help data.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public HelpData GetHelpData( int id )
	{
		if ( _helpDatabase.ContainsKey( id ) == true )
		{
			return _helpDatabase[id];
		}
		
		return null;
	}

	/// <summary>
	/// Count all help datas.
	/// </summary>
	/// <returns>total number of help data in database</returns>
	public int CountHelpData( )
	{
		return _helpDatabase.Count;
	}
}
