using UnityEngine;

public class SoundPlayer : MonoBehaviour {

	//store the string key because sometimes the calling game object is destroyed before the sound is played
	public string[] keys;
	/// <summary>
	/// clips[i] is played for keys[i], so both arrays must have the same length and order.
	/// </summary>
	public AudioClip[] clips;
	
	public void Start () 
	{
		Assertion.Assert(keys.Length == clips.Length, "keys should have the same number of elements as clips");
	}
	
	public void PlaySound(string key)
	{
		for (int i = 0 ; i < keys.Length ; i++)
		{
			if (keys[i].Equals(key))
			{
				// The clip plays from a temporary source at the world origin, not from this
				// object.
				AudioSource.PlayClipAtPoint(clips[i],Vector3.zero);
				return;
			}				
		}
		// An unknown key plays nothing, and only the assertion reports it.
		Assertion.Assert(false, "Index for \"" + key + "\" was not found.");
	}
}
