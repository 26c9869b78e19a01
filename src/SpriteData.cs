/*
 * Maps string keys to sprite collection and name pairs, read from the Data/spritedata text
 * resource. A single shared instance is created on the first GetInstance call, and its constructor
 * runs Reload, so the file is parsed before any lookup. Entries with type 0 go to the static table
 * and all other types to the animated table. Each getter looks up only one of the two tables and
 * returns a default or empty value when the key is absent.
 */
using UnityEngine;
using System.Collections;
using System;

public class SpriteData
{
	System.Collections.Generic.Dictionary<string,SpriteDetails>		_spriteDataList;
	System.Collections.Generic.Dictionary<string,SpriteDetails>		_animatedSpriteDataList; // used for the character animations
	
	// Constructor 
	public SpriteData ()
	{
		_spriteDataList = new System.Collections.Generic.Dictionary<string, SpriteDetails>();
		_animatedSpriteDataList = new System.Collections.Generic.Dictionary<string, SpriteDetails>();
		Reload();	// load the sprite details
	}

	// GetInstance
	static SpriteData SINGLE_INSTANCE = null;
	public static SpriteData GetInstance()
	{
		if (SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new SpriteData();
		}
		
		return SINGLE_INSTANCE;
	}
	
	public void Reload()
	{
		// Both tables are emptied first so a later Reload replaces entries rather than merging
		// them; a key repeated within one table makes Dictionary.Add throw and leaves that table
		// partly filled.
		_spriteDataList.Clear();
		_animatedSpriteDataList.Clear();
		
		// load the sprite data file
		TextAsset 	xmlLoader = (TextAsset)Resources.Load("Data/spritedata", typeof(TextAsset));
		
		// Parse xml file
		XMLParser	parser = new XMLParser();
		Hashtable nodes = (Hashtable)parser.Parse( xmlLoader.ToString());
		
		// all the related details
		Hashtable dataNode = ((ArrayList)nodes["spritedata"])[0] as Hashtable;
		// Attributes appear in the parsed Hashtables under names prefixed with @, such as @key and
		// @type.
		ArrayList dataDetailList = dataNode["spritedetail"]as ArrayList;
		
		// loop all of them
		foreach (Hashtable dataDetail in dataDetailList) {
			string key = (string) dataDetail["@key"];
			SpriteDetails details = new SpriteDetails();
			
			details._collection = (string)dataDetail["@collection"];
			details._name = (string)dataDetail["@name"];
			
			int type =  int.Parse( (string)dataDetail["@type"] );
			// Type "0" goes to the static table and "1" or "2" to the animated one; a non-numeric
			// type makes int.Parse throw.
			if( type == 0 )
			{
				_spriteDataList.Add(key, details);
			}
			else
			{
				_animatedSpriteDataList.Add(key, details);
			}
		}
	}

	// GetSpriteDetails 
	public SpriteDetails GetSpriteDetails( string key )
	{
		if (_spriteDataList.ContainsKey (key)) {
			return _spriteDataList[key];
		}
		return new SpriteDetails();
	}

	public string GetSpriteCollection( string key )
	{
		if (_spriteDataList.ContainsKey (key)) {
			return _spriteDataList[key]._collection;
		}
		return string.Empty;
	}

	public string GetSpriteName( string key )
	{
		if (_spriteDataList.ContainsKey (key)) {
			return _spriteDataList[key]._name;
		}
		return string.Empty;
	}

	// GetAnimatedSpriteDetails 
	public SpriteDetails GetAnimatedSpriteDetails( string key )
	{
		if (_animatedSpriteDataList.ContainsKey (key)) {
			return _animatedSpriteDataList[key];
		}

        // Only this getter logs a miss; the other getters return their defaults silently.
        Debug.Log("Cannot find : "+key);

		return new SpriteDetails();
	}

	public string GetAnimatedSpriteCollection( string key )
	{
		if (_animatedSpriteDataList.ContainsKey (key)) {
			return _animatedSpriteDataList[key]._collection;
		}
		return string.Empty;
	}
	
	public string GetAnimatedSpriteName( string key )
	{
		if (_animatedSpriteDataList.ContainsKey (key)) {
			return _animatedSpriteDataList[key]._name;
		}
		return string.Empty;
	}
	
	// GetAnimationKeys
	public string[] GetAnimtionKeys()
	{
		// Returns a fresh array, so callers may change it without touching the table.
		string[] animKeyList = new string[_animatedSpriteDataList.Keys.Count];
		_animatedSpriteDataList.Keys.CopyTo(animKeyList, 0);
		
		return animKeyList;
	}

	public bool HasAnimation( string key )
	{
		return _animatedSpriteDataList.ContainsKey (key);
	}
}
