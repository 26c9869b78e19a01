/*
 * Runs the bone-fixing pages in sequence: setup loads the level's bone data, indexes it by part,
 * and readies the skull, arms and legs pages in that order, hiding any with nothing to fix. Only
 * the first page left in the active list is shown and takes input; when a page reports done it is
 * dropped and the next one is shown, and when none remain the window is told the microgame is won.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixBonesPanel : MonoBehaviour
{
	private MicrogamesWindow 					_mainWindow;
	private Dictionary<FixBonesPageType, FixBonesPage>	_pages;
	private List<FixBonesPage>					_activeList;
	private FixBonesPage						_activePage;
		
	private BoneFixData							_boneFixData;

	public void SetCustomCursor( CursorType type )
	{
		_mainWindow.SetCustomCursor(type);
	}

	public float GetGameTime()
	{
		return _boneFixData.gameTime;
	}

	public void Initialize(MicrogamesWindow parent)
	{
		_mainWindow = parent;
		_pages = new Dictionary<FixBonesPageType, FixBonesPage>();
		_activeList = new List<FixBonesPage>();
		
		FixBonesPage[] objects = gameObject.GetComponentsInChildren<FixBonesPage>(true);
		
		foreach( FixBonesPage item in objects )
		{
			// Only the first page found for a type is initialized; a later one with the same type
			// takes its place in the map.
			if( _pages.ContainsKey( item._pageType ) )
			{
				_pages[item._pageType] = item;
			}
			else
			{
				_pages.Add(item._pageType, item);
				item.Initialize(this);
			}
		}
	}
	
	public void Setup_Test(int testLevel)
	{
		_boneFixData = MicrogameManager.GetInstance().GetBoneFixData( testLevel );
		SetupFixBones();
	}
	
	public void Setup(Zombie zombie)
	{
		_boneFixData = MicrogameManager.GetInstance().GetBoneFixData( zombie.GetCurrentActivity()._activityVariable );
		SetupFixBones();
	}
	
	private void SetupFixBones()
	{
		_activeList.Clear();
		Dictionary<FixBonesPartType, FixBonesInfo> dataDictionary = new Dictionary<FixBonesPartType,FixBonesInfo>();
		
		foreach( FixBonesInfo item in _boneFixData.boneInfo )
		{
			// Duplicate entries for a part keep the last one.
			if( dataDictionary.ContainsKey(item.BonePart) )
			{
				dataDictionary[item.BonePart] = item;
			}
			else
			{
				dataDictionary.Add(item.BonePart, item);
			}
		}
					
		// This order sets the play order, since CheckWin always shows _activeList[0].
		ActivatePage(FixBonesPageType.SKULL, dataDictionary);
		ActivatePage(FixBonesPageType.ARMS, dataDictionary);
		ActivatePage(FixBonesPageType.LEGS, dataDictionary);		
	}
	
	private void ActivatePage( FixBonesPageType type, Dictionary<FixBonesPartType, FixBonesInfo> dataDictionary )
	{
		if( _pages[ type ].Setup(dataDictionary) )
		{
			_activeList.Add( _pages[ type ] );
			_pages[ type ].SetVisible(true);
		}
		else
		{
			_pages[ type ].SetVisible(false);
			_mainWindow.KeepHidden(_pages[type].gameObject);
		}
	}
	
	public void Shown()
	{
		// Hide Everything else
		foreach( FixBonesPage page in _pages.Values )
		{
			if( !_activeList.Contains(page) )
			{
				page.SetVisible(false);
			}
		}
		// If the level had no tilted bones at all, this wins at once.
		CheckWin();
	}
	
	public void PageDone( FixBonesPage page )
	{
		_activePage = null;
		_activeList.Remove( page );
		
		// The last page stays visible when the game is won.
		if( _activeList.Count > 0 )
		{
			page.SetVisible(false);
		}
		
		CheckWin();
	}
	
	private void CheckWin()
	{
		if( _activeList.Count == 0 )
		{
			_mainWindow.MicrogameWon();
			_mainWindow.PlayDefaultUltraLoca();
			AchievementManager.GetInstance().Trigger(AchievementTriggerType.MIC_BONEFIX);
		}
		else
		{
			_activePage = _activeList[0];
			foreach( FixBonesPage page in _activeList )
			{
				if( page != _activePage )
				{
					page.SetVisible(false);
				}
				else
				{
					page.SetVisible(true);
				}
			}
		}
	}

	public bool MouseUp(float x, float y)
	{
		// _activePage is null after the win, which blocks further input.
		if( _mainWindow._endFlag || _activePage == null )
		{
			return false;
		}
		
		return _activePage.MouseUp(x, y);
	}
	
	public bool MouseDown(float x, float y)
	{
		if( _mainWindow._endFlag || _activePage == null )
		{
			return false;
		}
		
		return _activePage.MouseDown(x, y);
	}
	
	public void MouseMove(float x, float y)
	{
		if( _mainWindow._endFlag || _activePage == null )
		{
			return;
		}
				
		_activePage.MouseMove(x, y);
	}
}
