/*
 * Groups the bone parts of one page and tracks which of them are still tilted, telling the panel
 * once the last one is fixed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixBonesPage : MonoBehaviour
{
	public FixBonesPageType		_pageType;
	
	private FixBonesPanel		_parentPanel;
	private List<FixBonesPart>	_boneParts;
	private List<FixBonesPart>	_activeParts;
	
	public void SetCustomCursor( CursorType type )
	{
		_parentPanel.SetCustomCursor( type );
	}
	
	public void Initialize( FixBonesPanel parent )
	{
		_parentPanel = parent;
		// Without includeInactive, only parts on active objects are collected.
		_boneParts = new List<FixBonesPart>( gameObject.GetComponentsInChildren<FixBonesPart>() ); 
		_activeParts = new List<FixBonesPart>();
		
		foreach( FixBonesPart part in _boneParts )
		{
			part.Initialize( this );
		}
	}
	
	public bool Setup(Dictionary<FixBonesPartType, FixBonesInfo> levelData)
	{
		_activeParts.Clear();
		
		foreach( FixBonesPart part in _boneParts )
		{
			// The level data needs an entry for every part type on this page, or the lookup
			// throws; parts that start centered are left out, and false means the page has nothing
			// to fix.
			part.Setup( levelData[ part._type ] );

			if( !part.IsFixed() )
			{
				_activeParts.Add( part );
			}
		}
		
		return ( _activeParts.Count != 0 );
	}
	
	public void PartFixed( FixBonesPart part )
	{
		_activeParts.Remove(part);
		
		CheckDone();
	}

	private void CheckDone()
	{
		if( _activeParts.Count == 0 )
		{
			_parentPanel.PageDone( this );
		}
	}
	
	public void SetVisible(bool show)
	{
		this.gameObject.SetActive( show );
	}
		
	public bool MouseUp(float x, float y)
	{
		bool clicked = false;

		foreach( FixBonesPart part in _boneParts )
		{
			// Every unfixed part sees the event, so more than one can report a click; fixed parts
			// get no input.
			if( _activeParts.Contains( part ) && part.MouseUp(x, y))
			{
				clicked = true;
			}
		}

		return clicked;
	}
	
	public bool MouseDown(float x, float y)
	{
		bool clicked = false;

		foreach( FixBonesPart part in _boneParts )
		{
			if( _activeParts.Contains( part ) && part.MouseDown(x, y))
			{
				clicked = true;
			}
		}

		return clicked;
	}
	
	public void MouseMove(float x, float y)
	{
		foreach( FixBonesPart part in _boneParts )
		{
			if( _activeParts.Contains( part ) )
			{
				part.MouseMove(x, y);
			}
		}
	}
}
