/*
 * Lowers the temporary BGM and SFX volumes linearly to zero over _duration seconds, then stops all
 * sounds and removes itself. With duration 0.5 and volume 0.33, BGM is 0.165 after 0.25 s. Without
 * a sound manager it removes itself immediately.
 */
using UnityEngine;

public class SoundFader : MonoBehaviour {

    private float _timer;
    private float _startVolume = 0.33f;
    private float _startSFX = 0.33f;
    private float _duration = 0.5f;

    void Start()
    {
    }

    public void Initialize(float duration, float volume, float sfxvolume = 0.33f)
    {
        if (!AppManager.GetInstance().HasSoundManger())
        {
            DestroyImmediate(this);
            return;
        }
        _startVolume = volume;
        _startSFX = sfxvolume;
        _duration = duration;
        _timer = duration;
    }
    void Update()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer < 0)
            {
                // The clamp makes the last frame set both volumes to exactly 0.
                _timer = 0;
            }
            AppManager.GetInstance().SetTemporaryBGMVolume(_startVolume * _timer / _duration);
            AppManager.GetInstance().SetTemporarySFXVolume(_startSFX * _timer / _duration);
            if (_timer <= 0)
            {
                AppManager.GetInstance().StopAllSounds();
                DestroyImmediate(this);
            }
        }
    }
}
