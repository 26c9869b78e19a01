/*
 * Acts as a loading gap: on start it unloads unused assets, collects garbage generation 0, then
 * loads the level the level manager names.
 */
using System;
using UnityEngine;

public class Flush : MonoBehaviour
{
	public Flush()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect(0);
		
		Debug.Log("FLUSH! - UNLOADED AND GC COLECTED");
		Application.LoadLevel( LevelManager.GetInstance()._applicationToLoad );
	}
}
