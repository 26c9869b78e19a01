/*
 * Persistent sound player. Music plays on one BGM object loaded from "audio/music/", looped
 * effects share one prefab instance, and each one-shot effect gets its own temporary AudioSource.
 * Requesting music while a BGM object exists queues the track and starts a fade-out; Update lowers
 * the volume over FADE_OUT_TIME, destroys the object, plays the queued track and fades it in over
 * FADE_IN_TIME. Volumes come from AppManager settings, and effect clips are cached by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	private const float FADE_OUT_TIME = .75F;
	private const float FADE_IN_TIME = .4F;
	
	private Dictionary<string, float> _bgmtimestamps = new Dictionary<string, float>();
	/// <summary>
	/// Loaded when the component is constructed; PlayBGM and PlaySFX fall back to the prefab
	/// manager if this load returns null.
	/// </summary>
	private GameObject _soundPrefab = (GameObject)Resources.Load("GMPrefabs/SoundPrefab");
	private Dictionary<string, AudioClip> _SFXlist = new Dictionary<string, AudioClip>();
	private GameObject _iListner;
	
	private GameObject _bgmInstance;
	private GameObject _sfxInstance;
	private GameObject _oneShotSFXInstance;

	private bool _fadingOut;
	private bool _fadingIn;
	private bool _hasQueuedBGM;
	private bool _queueLoop;
	private float _fadeTime;
	/// <summary>
	/// Fraction of the configured BGM volume currently applied during a fade.
	/// </summary>
	private float _fadeRatio = 1;
	private string _queuedBGM = string.Empty;

	void Awake()
	{
		gameObject.name = "SoundManager";
		DontDestroyOnLoad(this);
		if(_iListner == null)
		{
			GameObject resource = (GameObject)Resources.Load("GMPrefabs/SoundListner");
			_iListner = (GameObject)Instantiate(resource);
			_iListner.name = "listner";
			_iListner.transform.parent = transform;
		}
		if(_bgmInstance == null)
		{
			_bgmInstance = (GameObject)Instantiate(_soundPrefab);
			_bgmInstance.name = "BGM";
			_bgmInstance.transform.parent = transform;
		}
	}

	void Update()
	{
		//---Fading
		if(_fadingOut)
		{
			_fadeTime -= Time.deltaTime;
			if(_fadeTime <= 0)
			{
				//fade out finished
				_fadingOut = false;
				// DestroyBGM nulls _bgmInstance, so the PlayBGM below takes the create branch
				// instead of queueing the track again.
				DestroyBGM();
				if(_hasQueuedBGM)
				{
					PlayBGM(_queuedBGM,_queueLoop);
					_hasQueuedBGM = false;
					//fade in
					_fadingIn = true;
					_fadeTime = FADE_IN_TIME;
					_fadeRatio = 0;
				}
			}
			else
			{
				// With 0.375 s left of the 0.75 s fade-out the ratio is 0.5, so music plays at
				// half the configured volume.
				_fadeRatio = _fadeTime/FADE_OUT_TIME;
				SetVolumeBGM(_fadeRatio * AppManager.GetInstance().BGMVolume);
			}
		}
		else if(_fadingIn)
		{
			_fadeTime -= Time.deltaTime;
			if(_fadeTime <= 0)
			{
				//fade in finished
				_fadingIn = false;
				SetVolumeBGM(AppManager.GetInstance().BGMVolume);
			}
			else
			{
				// With 0.1 s left of the 0.4 s fade-in the ratio is 1 - 0.25 = 0.75.
				_fadeRatio = 1-_fadeTime/FADE_IN_TIME;
				SetVolumeBGM(_fadeRatio * AppManager.GetInstance().BGMVolume);
			}
		}
	}

	public void PlayBGM(string bgm, bool loop)
	{
		if(base.gameObject == null)
		{
			return;
		}
		
		if(_soundPrefab == null)
		{
			_soundPrefab = Singleton.GetInstance()._prefabManager.GetPrefab("GMPrefabs/SoundPrefab");
		}
		
		// Because Awake already creates a BGM object, even the first track goes through the queue
		// and starts after the fade-out.
		if(_bgmInstance == null)
		{
			//Create new instance
			_bgmInstance = (GameObject)Instantiate(_soundPrefab);
			_bgmInstance.name = "BGM";
			_bgmInstance.transform.parent = transform;
		}
		else
		{
			// A later request overwrites the queued track, so the last one wins; the fade-out is
			// started only if not already running, so repeated calls do not reset its timer.
			_queuedBGM = bgm;
			_queueLoop = loop;
			_hasQueuedBGM = true;
			if(!_fadingOut)
				StopAllBGM();
			return;
		}

		string bgmpath = "audio/music/" + bgm;

		if(!_bgmtimestamps.ContainsKey(bgmpath))
		{
			_bgmtimestamps.Add(bgmpath,0f);
		}
		
		if(_soundPrefab == null)
		{
			Debug.LogError("Cannot play " + bgmpath);
			return;
		}

		AudioSource source = null;
		source = _bgmInstance.GetComponent<AudioSource>();

		AudioClip clip = (AudioClip)Resources.Load(bgmpath,typeof(AudioClip));
		Assertion.AssertNotNull(clip,"BGM CLIP " + bgmpath); 
		source.clip = clip;
		source.loop = loop;
		source.volume = AppManager.GetInstance().BGMVolume;
		// A configured volume of zero or less mutes the source as well.
		source.mute = AppManager.GetInstance().BGMVolume <= 0;
		source.panLevel = 1;
		source.priority = 128;
		source.dopplerLevel = 1F;
		source.Play();
	}
	
	public void PlaySFX(string sfx, bool loop = false)
	{
		if(base.gameObject == null)
		{
			return;
		}
		
		if(_soundPrefab == null)
		{
			_soundPrefab = Singleton.GetInstance()._prefabManager.GetPrefab("GMPrefabs/SoundPrefab");
		}

		if(_soundPrefab == null)
		{
			return;
		}
		
		AudioClip clip = null;
		// Failed loads are cached as null too, so a missing clip is looked up once but logged on
		// every call.
		if(_SFXlist.ContainsKey(sfx))
		{
			clip = _SFXlist[sfx];
		}
		else
		{
			clip = (AudioClip)Resources.Load("audio/sfx/" + sfx,typeof(AudioClip));
			_SFXlist.Add(sfx,clip);
		}
		
		if(clip == null)
		{
			Debug.LogError("SFX " + sfx + " does not exist!");
			return;
		}
		
		if(!loop)
		{
			if(_oneShotSFXInstance == null)
			{
				_oneShotSFXInstance =  new GameObject();
				_oneShotSFXInstance.name = "SFX_OneShots";
				_oneShotSFXInstance.transform.parent = transform;
			}
			//use one shot
			AudioSource source = _oneShotSFXInstance.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = AppManager.GetInstance().SFXVolume;
			// With UseSFX off the one-shot plays muted rather than being skipped.
			if(AppManager.GetInstance().UseSFX)
			{
				source.mute = AppManager.GetInstance().SFXVolume <= 0;
			}
			else
			{
				source.mute = true;
			}
			source.Play();
			if(clip != null)
			{
				Destroy(source,clip.length);
			}
		}
		else
		{
			if(_sfxInstance == null)
			{
				_sfxInstance = (GameObject)Instantiate(_soundPrefab);
				_sfxInstance.name = "SFX";
				_sfxInstance.transform.parent = transform;
			}
			
			AudioSource source = null;
			source = _sfxInstance.GetComponent<AudioSource>();
			Assertion.AssertNotNull(clip,"SFX CLIP");
			source.clip = clip;
			source.loop = loop;
			source.volume = AppManager.GetInstance().SFXVolume;
			source.mute = AppManager.GetInstance().SFXVolume <= 0;
			source.Play();
		}
	}
	
	/// <summary>
	/// There is a single looped source, so this stops whatever it is playing.
	/// </summary>
	public void StopSFX(string sfx)
	{
		if(_sfxInstance == null)
		{
			return;
		}
		AudioSource source = _sfxInstance.GetComponent<AudioSource>();
		if(source != null)
		{
			source.Stop();
			source.clip = null;
		}
	}
	
	public void StopAllSFX()
	{
		if(_sfxInstance != null)
		{
			AudioSource[] src = _sfxInstance.GetComponents<AudioSource>();
			foreach(AudioSource s in src)
			{
				s.Stop();
				s.clip = null;
			}
		}
		if(_oneShotSFXInstance != null)
		{
			AudioSource[] src = _oneShotSFXInstance.GetComponents<AudioSource>();
			foreach(AudioSource s in src)
			{
				s.Stop();
				s.clip = null;
			}
		}
	}
	
	public void StopAllSounds()
	{
		StopAllSFX();
		StopAllBGM();
	}
	
	/// <summary>
	/// Music is not cut at once: this starts the fade-out, and Update destroys the BGM object when
	/// it ends. With nothing queued, the next PlayBGM creates a fresh object.
	/// </summary>
	public void StopAllBGM()
	{
		if(_bgmInstance == null)
		{
			return;
		}
		_fadingOut = true;
		_fadeTime = FADE_OUT_TIME;
		_fadeRatio = 1;
	}

	private void DestroyBGM()
	{
		AudioSource[] src = _bgmInstance.GetComponents<AudioSource>();
		foreach(AudioSource s in src)
		{
			s.Stop();
		}

		// DestroyImmediate removes the object within the same Update that may then call PlayBGM.
		DestroyImmediate(_bgmInstance);
		_bgmInstance = null;
	}
	
	public void SetVolumeBGM(float volume)
	{
		if(_bgmInstance == null)
		{
			return;
		}
		AudioSource[] src = _bgmInstance.GetComponents<AudioSource>();
		foreach(AudioSource s in src)
		{
			s.mute = volume <= 0;
			s.volume = volume;
		}
	}
	
	/// <summary>
	/// Applies to the looped source and to one-shot sources still playing; new one-shots read the
	/// volume from AppManager instead.
	/// </summary>
	public void SetVolumeSFX(float volume)
	{
		if(_sfxInstance != null)
		{
			AudioSource[] src = _sfxInstance.GetComponents<AudioSource>();
			foreach(AudioSource s in src)
			{
				s.mute = volume <= 0;
				s.volume = volume;
			}
		}
		if(_oneShotSFXInstance != null)
		{
			AudioSource[] src = _oneShotSFXInstance.GetComponents<AudioSource>();
			foreach(AudioSource s in src)
			{
				s.mute = volume <= 0;
				s.volume = volume;
			}
		}
	}
}
