/*
 * Builds a pipe puzzle from the ChemicalPipeObject children, links each pair of pipes that share a
 * channel ID through one ChemicalPipeConnection, and shows the entry and exit pipe sprites that
 * the level data picks. Initialize must run once before Setup or Setup_Test. Setup loads
 * ChemicalZData and hides the whole grid when the data's grid type is not _type. Otherwise it
 * resets and configures each pipe. Mouse input is passed to the pipes until the window's end flag
 * is set, and a pipe's end callback reports the win to the main window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChemicalZGrid : MonoBehaviour
{
	/// <summary>
	/// The grid variant this object represents. Setup_ChemZGrid compares it with the level data,
	/// and InitializePipesToUse adds the center column only for NORMAL.
	/// </summary>
	public ChemZGridType _type;
	
	private MicrogamesWindow _mainWindow;
	
	private List<ChemicalPipeObject> _pipes;
	/// <summary>
	/// Keyed by channel ID. The first pipe that uses an ID creates the connection, and a later pipe
	/// with the same ID is attached to it as the secondary pipe.
	/// </summary>
	private Dictionary<int, ChemicalPipeConnection> _connections;
	private List<ChemZGridPos> _pipesUsed;
	/// <summary>
	/// Entry and exit sprites keyed by row, found by child name in InitializeEntryAndExitPipes.
	/// </summary>
	private Dictionary<ChemZPipePos, GMSprite> _entryPipes;
	private Dictionary<ChemZPipePos, GMSprite> _exitPipes;
	
	private ChemicalZData _chemZData;
	private Zombie _zombie;
	
	private const float ROTATION_SPEED = 1000.0f;
	
	private const string PIPE_PREFIX = "pipe_";
	private const string PIPE_ENTRY_SUFFIX = "entry_";
	private const string PIPE_EXIT_SUFFIX = "exit_";
	private const string PIPE_TOP_SUFFIX = "top";
	private const string PIPE_MID_SUFFIX = "mid";
	private const string PIPE_BOT_SUFFIX = "bot";
	private string CHEMZ_COLLECTION_PATH =  "SpriteCollections/microgames/chemical_z";
	
	public void SetMainWindow(MicrogamesWindow mainWindow){
		_mainWindow = mainWindow;
	}
	
	public float GetGameTime()
	{
		return _chemZData.gameTime;
	}
	
	public void Initialize(){
		// Non-null collections mean the grid is already initialized. Running again would register
		// every pipe a second time.
		if(_pipes != null || _connections != null){
			Debug.LogWarning("Warning! Initialize was called twice for ChemicalZGrid. Skipping...");
			return;
		}
		
		CHEMZ_COLLECTION_PATH = "SpriteCollections/microgames/chemical_z";
		
		if(!GlobalVariables.IS_IPAD){
			CHEMZ_COLLECTION_PATH = "SpriteCollections/microgames_phone/chemical_z_phone";
		}
		
		_pipes = new List<ChemicalPipeObject>();
		_connections = new Dictionary<int, ChemicalPipeConnection>();
		
		// Passing true includes inactive children, so pipes that start hidden are still registered
		// and linked.
		ChemicalPipeObject[] pipes = gameObject.GetComponentsInChildren<ChemicalPipeObject>(true);
		
		foreach(ChemicalPipeObject cpObj in pipes){
			_pipes.Add(cpObj);
			cpObj.Initialize(_type);
			
			// A pipe registers all four sides. A side whose ID is -1 has no link and is skipped in
			// InitializePipeConnection.
			InitializePipeConnection(cpObj, cpObj.TOP_CHANNEL_ID, ChemicalPipeChannel.TOP);
			InitializePipeConnection(cpObj, cpObj.LEFT_CHANNEL_ID, ChemicalPipeChannel.LEFT);
			InitializePipeConnection(cpObj, cpObj.BOTTOM_CHANNEL_ID, ChemicalPipeChannel.BOTTOM);
			InitializePipeConnection(cpObj, cpObj.RIGHT_CHANNEL_ID, ChemicalPipeChannel.RIGHT);
			
			// Assigning the delegate replaces any earlier handler, so each pipe reports its end
			// only to this grid.
			cpObj._OnPipeEnd = new ChemicalPipeObject.ChemZEvent(OnPipeEnd);
		}
		
		InitializePipesToUse();
		InitializeEntryAndExitPipes();
	}
	
	private void InitializePipeConnection(ChemicalPipeObject cpObj, int channelID, ChemicalPipeChannel channel){
		if(channelID == -1) return;
		
		// Both branches give the pipe the shared connection object together with the side it uses.
		// Only the first pipe with an ID creates the object.
		if(_connections.ContainsKey(channelID)){
			_connections[channelID].SetSecondaryConnection(cpObj);
			cpObj.InitializeConnection(_connections[channelID], channel);
		}
		else{
			_connections.Add(channelID, new ChemicalPipeConnection(cpObj, channelID));
			cpObj.InitializeConnection(_connections[channelID], channel);
		}
	}
	
	private void InitializePipesToUse(){
		if(_pipesUsed != null){
			Debug.LogWarning("Warning! InitializePipesToUse was called twice for ChemicalZGrid. Skipping...");
			return;
		}
		
		// A NORMAL grid lists all nine positions. Any other type lists only the four corners: top
		// and bottom, left and right.
		_pipesUsed = new List<ChemZGridPos>();
		
		_pipesUsed.Add(ChemZGridPos.TOP_LEFT);
		if(_type == ChemZGridType.NORMAL) _pipesUsed.Add(ChemZGridPos.TOP_CENTER);
		_pipesUsed.Add(ChemZGridPos.TOP_RIGHT);
		
		if(_type == ChemZGridType.NORMAL){
			_pipesUsed.Add(ChemZGridPos.MID_LEFT);
			_pipesUsed.Add(ChemZGridPos.MID_CENTER);
			_pipesUsed.Add(ChemZGridPos.MID_RIGHT);
		}
		
		_pipesUsed.Add(ChemZGridPos.BOT_LEFT);
		if(_type == ChemZGridType.NORMAL) _pipesUsed.Add(ChemZGridPos.BOT_CENTER);
		_pipesUsed.Add(ChemZGridPos.BOT_RIGHT);
	}
	
	private void InitializeEntryAndExitPipes(){
		if(_entryPipes != null || _exitPipes != null){
			Debug.LogWarning("Warning! InitializeEntryAndExitPipes was called twice for ChemicalZGrid. Skipping...");
			return;
		}
		
		_entryPipes = new Dictionary<ChemZPipePos, GMSprite>();
		_exitPipes = new Dictionary<ChemZPipePos, GMSprite>();
		
		// Dictionary.Add throws if two children have the same entry or exit name. Children with
		// other names are ignored.
		foreach(GMSprite child in GetComponentsInChildren<GMSprite>(true)){
			if(child.name == PIPE_PREFIX+PIPE_ENTRY_SUFFIX+PIPE_TOP_SUFFIX){
				_entryPipes.Add(ChemZPipePos.TOP, child);
			}
			else if(child.name == PIPE_PREFIX+PIPE_ENTRY_SUFFIX+PIPE_MID_SUFFIX){
				_entryPipes.Add(ChemZPipePos.MID, child);
			}
			else if(child.name == PIPE_PREFIX+PIPE_ENTRY_SUFFIX+PIPE_BOT_SUFFIX){
				_entryPipes.Add(ChemZPipePos.BOT, child);
			}
			
			else if(child.name == PIPE_PREFIX+PIPE_EXIT_SUFFIX+PIPE_TOP_SUFFIX){
				_exitPipes.Add(ChemZPipePos.TOP, child);
			}
			else if(child.name == PIPE_PREFIX+PIPE_EXIT_SUFFIX+PIPE_MID_SUFFIX){
				_exitPipes.Add(ChemZPipePos.MID, child);
			}
			else if(child.name == PIPE_PREFIX+PIPE_EXIT_SUFFIX+PIPE_BOT_SUFFIX){
				_exitPipes.Add(ChemZPipePos.BOT, child);
			}
		}
	}
	
	public bool Setup_Test(int level){
		// The test path takes a level number directly, while Setup reads it from the zombie's
		// current activity variable.
		_chemZData = MicrogameManager.GetInstance().GetChemicalZData(level);

		return Setup_ChemZGrid();
	}
	
	public bool Setup(Zombie zombie){
		_chemZData = MicrogameManager.GetInstance().GetChemicalZData(zombie.GetCurrentActivity()._activityVariable);
		
		return Setup_ChemZGrid();
	}
	
	private bool Setup_ChemZGrid(){
		// When the level is for another grid type, this grid is turned off and registered with
		// KeepHidden. It returns false so the caller knows the grid is not in use.
		if(_chemZData.gridType != _type){
			gameObject.SetActive(false);
			_mainWindow.KeepHidden(gameObject);
			return false;
		}
		else{
			gameObject.SetActive(true);
		}
		
		SetupPipes();
		SetupEntryAndExitPipes();
		
		return true;
	}
	
	private void SetupPipes(){
		foreach(ChemicalPipeObject pipe in _pipes){
			// Reset runs before Setup so that state from an earlier round does not carry over. A
			// pipe whose Setup returns false is kept hidden.
			pipe.Reset();
			
			if(!pipe.Setup(_chemZData)){
				_mainWindow.KeepHidden(pipe);
			}
		}
	}
	
	private void SetupEntryAndExitPipes(){
		// Only the entry and exit positions named in the data stay visible. Each other sprite is
		// hidden and registered with KeepHidden.
		foreach(ChemZPipePos entryPipes in _entryPipes.Keys){
			if(_chemZData.entryPipePos == entryPipes){
				_entryPipes[entryPipes].SetVisible(true);
			}
			else{
				_entryPipes[entryPipes].SetVisible(false);
				_mainWindow.KeepHidden(_entryPipes[entryPipes]);
			}
		}
		
		foreach(ChemZPipePos exitPipes in _exitPipes.Keys){
			if(_chemZData.exitPipePos == exitPipes){
				_exitPipes[exitPipes].SetVisible(true);
			}
			else{
				_exitPipes[exitPipes].SetVisible(false);
				_mainWindow.KeepHidden(_exitPipes[exitPipes]);
			}
		}
	}
	
	public void OnPipeEnd(){
		// The end flag makes sure a later pipe end cannot report a second win after the round is
		// over.
		if (!_mainWindow._endFlag)
		{
			_mainWindow.MicrogameWon();
			_mainWindow.PlayDefaultUltraLoca();
			AchievementManager.GetInstance().Trigger(AchievementTriggerType.MIC_CHEMZ);
		}
	}
	
	public void RefreshHitBoxes(){
		foreach(ChemicalPipeObject pipe in _pipes){
			pipe.UpdateHitBox();
		}
	}
	
	public void MouseMove(float x, float y){
		if(_mainWindow._endFlag)
		{
			return;
		}	
		foreach(ChemicalPipeObject pipe in _pipes){
			pipe.MouseMove(x, y, false);
		}
	}
	
	public bool MouseDown(float x, float y){
		if(_mainWindow._endFlag)
		{
			return false;
		}	
		foreach(ChemicalPipeObject pipe in _pipes){
			// The first pipe that returns true stops the loop, and true tells the caller the press
			// was handled.
			if(pipe.MouseDown(x,y)) return true;
		}
		
		return false;
	}
	
	public bool MouseUp(float x, float y){
		if(_mainWindow._endFlag)
		{
			return false;
		}	
		foreach(ChemicalPipeObject pipe in _pipes){
			if(pipe.MouseUp(x, y)) return true;
		}
		
		return false;
	}
}
