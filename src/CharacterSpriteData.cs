/*
 * Drives a character built from six child GMAnimatedSprite parts, found by their lowercase
 * CharacterParts names, using a table of named CharacterAnimationClip poses. Awake builds the part
 * map, LoadSpriteData swaps in a clip table by id, and AddAnimation and RemoveAnimation edit that
 * table. Play starts each part's tk2d clip at the index the pose stores, then applies the pose's
 * offsets, flips and enabled flags through SetClipTransforms. SyncTransforms copies the current
 * scene layout back into a pose. The part map must be built before any of the six-part loops run,
 * because most of them index it without checking.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterSpriteData : MonoBehaviour
{ 
    public CharacterAnimationClip _currentClip;
    public int _speed;

    /// <summary>
    /// Keyed by CharacterParts; CreateBodyPart fills it with the six parts 0..5, and each clip's
    /// per-part arrays use the same index.
    /// </summary>
    public Dictionary<CharacterParts, GMAnimatedSprite> _bodyAnimatedSprites = new Dictionary<CharacterParts, GMAnimatedSprite>(); 
    /// <summary>
    /// Maps clip name to pose; LoadSpriteData replaces this reference with the dictionary
    /// GetAnimationClips returns.
    /// </summary>
    public Dictionary<string, CharacterAnimationClip> _animations = new Dictionary<string, CharacterAnimationClip>();
     
    void Awake()
    {
        CreateBodyPart();
    }

    public void CreateBodyPart()
    {
        // Clearing first lets this run again without Add throwing on duplicate keys.
        _bodyAnimatedSprites.Clear();
        for (int i = 0; i < 6; i++)
        {
            // Child names must be the lowercase enum names, for example a part named BODY is
            // looked up as child "body".
            Transform go = transform.FindChild(((CharacterParts)i).ToString().ToLower());
            Assertion.AssertNotNull(go, "transform of " + ((CharacterParts)i).ToString());

            GMAnimatedSprite gmAnimSprite = go.GetComponent<GMAnimatedSprite>();
            Assertion.AssertNotNull(gmAnimSprite, "transform sprite of " + ((CharacterParts)i).ToString());

            _bodyAnimatedSprites.Add((CharacterParts)i, gmAnimSprite);
        }
    }

    public void LoadSpriteData(string id)
    {
        // A null result leaves the current table in place rather than clearing it.
        Dictionary<string, CharacterAnimationClip> clips = Singleton.GetInstance()._characterSpriteData.GetAnimationClips(id);
        if (clips != null)
        {
            _animations = clips;
        }
    }

    public void AddAnimation(string clipname, CharacterAnimationClip clip)
    {
        if (clip == null)
            return;

        // A name already present is overwritten, so each name maps to at most one clip.
        if (_animations.ContainsKey(clipname)){ 
            _animations[clipname] = clip;
            Debug.Log("AddAnimation - updated : " + clipname);
        }else{
            _animations.Add(clipname, clip);
            Debug.Log("AddAnimation : " + clipname);
        }

        if (GetClip(clipname) == null)
            Debug.Log("AddAnimation : " + clipname + " IS STILL NULL!");    

        if (_animations[clipname] == null)
            Debug.Log("AddAnimation : " + clipname + " IS STILL NULL!  2");       
    }

    public void RemoveAnimation(string clipname)
    {
        Debug.Log("RemoveAnimation : " + clipname);
        if (_animations.ContainsKey(clipname)){ 
            _animations.Remove(clipname);
        }
    }

    public string[] GetAnimationClips(CharacterParts part)
    {
        // Returns null for a part not yet mapped, so callers must check before reading the array.
        if (!_bodyAnimatedSprites.ContainsKey(part)){ 
            Debug.Log("_bodyAnimatedSprites does not contain " + part.ToString());
            return null;
        }

        // Names follow the part's tk2d animation library order, so position j here is the clip
        // index a pose stores in _clipIndex for that part.
        string[] names = new string[_bodyAnimatedSprites[part].anim.clips.Length];
        for (int j = 0; j < _bodyAnimatedSprites[part].anim.clips.Length; j++)
        {
            names[j] = _bodyAnimatedSprites[part].anim.clips[j].name;
        }
        return names;
    }

    public CharacterAnimationClip GetClip(string clipname)
    {
        if (_animations.ContainsKey(clipname))
        {
            return _animations[clipname];
        }

        return null;
    }
    
    public void SyncTransforms(string clipname)
    {
        CharacterAnimationClip clip = GetClip(clipname);
        if (clip == null){ 
            Debug.Log(clipname + " is null");
            PrintAnimations();
            return;
        }

        // Reads the whole-character flip from the negative x scale that SetClipTransforms writes
        // for flipped clips, so syncing and then applying reproduces the layout.
        clip._flip = transform.localScale.x < 0;
        for (int i = 0; i < 6; i++)
        {
            // Parts missing from the map keep the clip's previous values at that index.
            if (_bodyAnimatedSprites.ContainsKey((CharacterParts)i))
            { 
                clip._offsets[i] = _bodyAnimatedSprites[(CharacterParts)i].transform.localPosition;
                clip._flipx[i] = _bodyAnimatedSprites[(CharacterParts)i].IsFlipped();
                clip._active[i] = _bodyAnimatedSprites[(CharacterParts)i].enabled;
            } 
        }

        // Stores the clip again under the key equal to its own _name, which can differ from
        // clipname.
        foreach (string key in _animations.Keys)
        {
            if (key == clip._name){ 
                _animations[key] = clip;
                break;
            }
        }
    }

    public void SetClipTransforms(string animationName)
    {
        _currentClip = GetClip(animationName);
        if (_currentClip == null){ 
            Debug.Log("SetClipTransforms - null offsets, " + animationName);
            return;
        }

        // Scale is reset to exactly (1,1,1) or (-1,1,1), discarding any other scale on this
        // transform.
        Vector3 newscale = new Vector3(1, 1, 1);
        if (_currentClip._flip) 
            newscale.x = -1;

        transform.localScale = newscale;

        for (int i = 0; i < 6; i++)
        {
            _bodyAnimatedSprites[(CharacterParts)i].transform.localPosition = _currentClip._offsets[i];

            // FlipX toggles, so it is called only when the current state differs from the wanted
            // one; for example, wanted true and already flipped means no call.
            if (_currentClip._flipx[i] && !_bodyAnimatedSprites[(CharacterParts)i].IsFlipped())                
                _bodyAnimatedSprites[(CharacterParts)i].FlipX();                
            else if (!_currentClip._flipx[i] && _bodyAnimatedSprites[(CharacterParts)i].IsFlipped())
                _bodyAnimatedSprites[(CharacterParts)i].FlipX();

            // The pose's active flag becomes the component's enabled state, the same flag
            // SyncTransforms reads back.
            _bodyAnimatedSprites[(CharacterParts)i].enabled = _currentClip._active[i];
        }
    }

    public void PrintAnimations()
    {
        string c = "clips: ";
        foreach (string key in _animations.Keys)
        {
            c += key + ", ";
        }
        Debug.Log(c);
    }

    public void SetInitialFrames(CharacterAnimationClip clip)
    {  
        // Only clips already registered under their own _name are applied; any other clip is
        // ignored without a message.
        if (!_animations.ContainsKey(clip._name))
            return;

        _animations[clip._name] = clip;
        _currentClip = clip;

        for (int i = 0; i < 6; i++)
        {
            GMAnimatedSprite bodypart = _bodyAnimatedSprites[(CharacterParts)i];
            // Shows the first frame of the part's clip at the stored index without starting
            // playback; the index must lie within anim.clips.
            int index = _currentClip._clipIndex[i];
            bodypart.SwitchCollectionAndSprite(bodypart.anim.clips[index].frames[0].spriteCollection,
                                               bodypart.anim.clips[index].frames[0].spriteId);
            
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void SetParentObject(GameObject parent)
    {
        gameObject.transform.parent = parent.transform;
    }

    public void Play(string characterClip, bool discardAnimOffset=true)
    {
        CharacterAnimationClip animClip = GetClip(characterClip);
        if (animClip != null)
        {
            _currentClip = animClip;
            for (int i = 0; i < 6; i++)
            {
                // Only when offsets are kept do BODY and RIGHTARM start partway, at half the
                // clip's frames/fps; for example, 12 frames at 24 fps gives 0.25. Other parts
                // start at 0.
                float startProgress = 0;
                if (!discardAnimOffset){
                    if (i == (int)CharacterParts.BODY || i == (int)CharacterParts.RIGHTARM)
                    {
                        startProgress = ((float)_bodyAnimatedSprites[(CharacterParts)i].anim.clips[_currentClip._clipIndex[i]].frames.Length) / _bodyAnimatedSprites[(CharacterParts)i].anim.clips[_currentClip._clipIndex[i]].fps;
                        startProgress *= 0.5f;
                    }
                }
                
                _bodyAnimatedSprites[(CharacterParts)i].Play(_currentClip._clipIndex[i],startProgress);
            }

            // Applies the layout after the clips start, looking the pose up again by its _name
            // field rather than by characterClip.
            SetClipTransforms(_currentClip._name);
        }else{
            Debug.Log(characterClip + " IS NULL");
        } 
    }

    void Update()
    {
    }
}
