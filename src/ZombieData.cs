using UnityEngine;

/// <summary>
/// Default stats for one zombie; the values here apply to any field that is not set elsewhere.
/// </summary>
public class ZombieData 
{
	//Stats
	public int _ID = 0;
	public string _nameID = "ZOMBIE1";			//Name for the Language file
	public int _speed = 200;					//How fast the zombie moves - 0 = really slow
	public int _startPatience = 3;				//The lives the zombie has at the start
	public int _patienceRate = 30;				//How quickly the zombie gets angrier
	public float _messChance = 0.2f;			//Chance of the zombie making a mess
	public float _mysteryCrate = 0.1f;			//The chance the zombie has a mystery crate
	public int _tip = 20;						//The tip the zombies gives at the end of the puzzle
	public AwakeType _awakeType = AwakeType.NORMAL;  //The wakeup type
	public int _numHealthPoints = 1;
	public int _sizeX = 70;
	public int _sizeY = 110;
	public int _escapeTime = 20;
	
	public string _sfxWakeUp = "zom_generic_m_wake";
	public string _sfxHit = "zom_generic_m_hit";
	public string _sfxEscape = "zom_generic_m_laugh";
	
	public ZombieData ()
	{
		
	}
	
	/// <summary>
	/// Looks up the display name in the language table by _nameID.
	/// </summary>
	public string GetName()
	{
		return Language.Get(_nameID);
	}
}
