/*
 * Runs a particle prefab, loaded by name, through play, stop and a pause that honours calls made
 * while paused: _play holds the requested state, and _wasPlaying records whether the system must
 * be restarted on unpause.
 */
using UnityEngine;

public class GMParticles {
	
	public GameObject _gameObject;
	public ParticleSystem _particleSytem;
	private bool _paused;
	private bool _play;
	private bool _wasPlaying;
	
	public GMParticles(string filename)
	{
		_gameObject = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/Particles/" + filename));
		Assertion.AssertNotNull(_gameObject,filename);
		_particleSytem = _gameObject.GetComponent<ParticleSystem>();
		Assertion.AssertNotNull(_particleSytem,filename + " particles");
		_gameObject.SetActive(false);
		_paused = false;
		_play = false;
		_wasPlaying = false;
	}
	
	public void Play()
	{
		if(_gameObject.active == false) _gameObject.SetActive(true);
		_play = true;
		// While paused, Play only marks the system to be started when SetPause(false) arrives.
		if(_paused == false) _particleSytem.Play(true);
		else _wasPlaying = true;
		
	}
	
	public void Stop()
	{
		_play = false;
		_particleSytem.Stop();
	}
	
	public void SetPause(bool pauseValue)
	{
		// Just came off pause
		// Do we play? if so, continue
		//    Else keep it stopped (already stopped by Stop())
		
		_paused = pauseValue;
		if(_paused && _play) 
		{
			_wasPlaying = _particleSytem.isPlaying;
			_particleSytem.Pause(true);
		}	// Going into pause
		else if(_paused == false && _wasPlaying)
		{
			_wasPlaying = false;
			_particleSytem.Play(true);
			// If Stop was called during the pause, the restarted system is stopped at once, so it
			// ends stopped rather than frozen.
			if(_play == false)
			{
				_particleSytem.Stop();
			}
		}
	}
	
	
}
