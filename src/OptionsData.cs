using UnityEngine;

public class OptionsData {
	//OptionsData stores the values of BGM and SFX volume levels
	//along with the other option toggles and the purchase state.

	//Constants
	//---------
	//The keys we use to store and fetch options variables
	private const string DATASTRING_BGM = "bgm";
	/// <summary>
	/// Renaming any of these keys orphans values saved under the old name, and loading then falls
	/// back to the defaults.
	/// </summary>
	private const string DATASTRING_SFX = "sfx";
	private const string DATASTRING_USEVFX = "usevfx";						//Whether or not we should use VFX
	private const string DATASTRING_USEBGM = "usebgm";						//whether or not we should use BGM
	private const string DATASTRING_USESFX = "usesfx";						//Whether or not we should use SFX
	private const float DEFAULT_VOLUME = 0.7f; 
	//Purchase
	private const string DATASTRING_PURCHASED = "purchased";

	//Variables
	//---------
	//These variables are backed by the player data storage

	//The BGM volume setting (from 0 - 1)
	private float _BGMvolume;

	//The SFX volume setting (from 0 - 1)
	private float _SFXvolume;
	
	//Should we show all the cool stuff in our game (status effects VFX)?
	private bool _useVFX;

	//Should we use music?
	private bool _useBGM = true;

	//Should we use sfx?
	private bool _useSFX = true;

	//Has the game been purchased?	
	private bool _purchased;

	//We use temporary volume values in the options screue
	private float _TempBGMVolume;
	private float _TempSFXVolume;

	//Constructor
	public OptionsData() {
		// LoadData below overwrites these, using the same defaults for any key not yet stored.
		_BGMvolume = DEFAULT_VOLUME;
		_SFXvolume = DEFAULT_VOLUME;
		_useVFX = true;
		
		_TempBGMVolume = _BGMvolume;
		_TempSFXVolume = _SFXvolume;

		//Load the data from PlayerData storage
		LoadData();
	}

	//Properties
	//----------
	#region Properties
	public float BGMVolume {
		get {
			return _BGMvolume;
		}
		set {
			_BGMvolume = value;
		}
	}

	public float SFXVolume {
		get {
			return _SFXvolume;
		}
		set {
			_SFXvolume = value;
		}
	}

	public bool UseVFX {
		get {
			return _useVFX;
		}
		set {
			_useVFX = value;
		}
	}
	
	public bool UseBGM {
		get {
			return _useBGM;	
		}
		
		set {
			_useBGM = value;	
		}
	}
	
	public bool UseSFX {
		get {
			return _useSFX;	
		}
		
		set {
			_useSFX = value;	
		}
	}

	
	/// <summary>
	/// The temp volumes are never saved by SaveData; only BGMVolume and SFXVolume persist.
	/// </summary>
	public float TempBGMVolume {
		get {
			return _TempBGMVolume;
		}
		set {
			_TempBGMVolume = value;
		}
	}

	public float TempSFXVolume {
		get {
			return _TempSFXVolume;
		}
		set {
			_TempSFXVolume = value;
		}
	}

	/// <summary>
	/// This is read-only, so the purchase state changes only through SetAsPurchased or
	/// ResetPurchase.
	/// </summary>
	public bool Purchased {
		get {
			return _purchased;
		}
	}
	#endregion


	//Data Members
	//------------
	#region Data Members
	//Load Data from PlayerData storage
	public void LoadData() {
		_BGMvolume = PlayerData.GetInstance().GetFloat(DATASTRING_BGM, DEFAULT_VOLUME);
		_SFXvolume = PlayerData.GetInstance().GetFloat(DATASTRING_SFX, DEFAULT_VOLUME);
		
		// Flags are stored as 1 or 0. A missing key means on for these three, and any stored value
		// other than 1 reads as off.
		_useVFX = (PlayerData.GetInstance().GetInt(DATASTRING_USEVFX, 1) == 1);
		_useBGM = (PlayerData.GetInstance().GetInt(DATASTRING_USEBGM, 1) == 1);
		_useSFX = (PlayerData.GetInstance().GetInt(DATASTRING_USESFX, 1) == 1);

		// A missing key means not purchased.
		_purchased = (PlayerData.GetInstance().GetInt(DATASTRING_PURCHASED, 0) == 1);
		
		// The temp volumes restart from the loaded values, so unsaved edits from the options
		// screen are discarded.
		_TempBGMVolume = _BGMvolume;
		_TempSFXVolume = _SFXvolume;
	}

	//Save Data
	public void SaveData() {
		// All six keys are written every time, so saving any one option also saves the rest.
		PlayerData.GetInstance().SetFloat(DATASTRING_BGM, _BGMvolume);
		PlayerData.GetInstance().SetFloat(DATASTRING_SFX, _SFXvolume);
		
		PlayerData.GetInstance().SetInt(DATASTRING_USEVFX, (_useVFX == true) ? 1 : 0);
		PlayerData.GetInstance().SetInt(DATASTRING_USEBGM, (_useBGM == true) ? 1 : 0);
		PlayerData.GetInstance().SetInt(DATASTRING_USESFX, (_useSFX == true) ? 1 : 0);

		PlayerData.GetInstance().SetInt(DATASTRING_PURCHASED, (_purchased == true) ? 1 : 0);
		
		// This flushes the whole main file, including changes other callers made through
		// PlayerData.
		PlayerData.GetInstance().WriteToFile();
	}

	public void SetAsPurchased() {
		Debug.Log ("Setting GM2 as purchased");

		_purchased = true;

		// Saving at once keeps the purchase on disk even if no later save happens.
		SaveData();
	}
	
	public void ResetPurchase() {
		Debug.Log ("Resetting GM2 purchase");
		_purchased = false;
		SaveData();
	}


	#endregion


}
