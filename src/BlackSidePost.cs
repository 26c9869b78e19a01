/*
 * Keeps its game object alive across scene loads; it has no per-frame logic.
 */
using UnityEngine;

public class BlackSidePost : MonoBehaviour 
{
	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Update()
	{
	}
}
