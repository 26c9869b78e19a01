/*
 * Polls input every frame and then spends time in a fixed CPU loop. The handler methods report
 * every mouse press and release as handled and no key as handled. Pressing P prints the prefab
 * list.
 */
using System;
using UnityEngine;

public class BaseScene : MonoBehaviour, InputHandler
{
    private GraveWhackHelper _whackHelper;

	public BaseScene(){

	}

	void Awake(){
        _whackHelper = new GraveWhackHelper();    
        _whackHelper.Initialize(1);
	}

	void Update () {
		CheckKeyInput();
		
		AddUpdateDelay();
	}
	
	/// <summary>
	/// Computes 100000 distances between random points whose coordinates run from 10 to 999, since
	/// integer Random.Range excludes its upper bound. Only the time spent has any effect outside
	/// the method.
	/// </summary>
	public void AddUpdateDelay() {
		Utils.SeedRandomizer();
		
		long total = 100000;
		float dist = 0;
		for(long i =0 ; i < total ; i++) {
			dist = Vector2.Distance(new Vector2(UnityEngine.Random.Range(10, 1000), UnityEngine.Random.Range(10, 1000))
										, new Vector2(UnityEngine.Random.Range(10, 1000), UnityEngine.Random.Range(10, 1000)));
			dist+=1;
		}
	}
	
	private void CheckKeyInput() {
		if(Input.GetKeyDown (KeyCode.P)) {
			Singleton.GetInstance()._prefabManager.PrintPrefabs();
		}
        
		InputManager.GetInstance().UpdateControls();
	}
    
    public bool MouseDown (float x, float y)
	{
		return true;
	}

	public bool MouseUp (float x, float y)
	{
		return true;
	}
	
	public void MouseMove(float x, float y)
	{

	}
	
	public bool ClickedButton(KeyCode keycode)
	{	    
		return false;
	}
}
