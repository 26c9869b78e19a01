/*
 * Extends a tk2d animated sprite with loading by detail ID, screen-pixel positioning and a GmBox
 * hit box. The box is sized from the first frame of the library's first clip. SetAnimationDetails
 * loads an animation prefab, then SetupAnimatedSprite builds the sprite, plays the detail's clip
 * and sizes the hit box. SetPosition and HitTest keep the box centered on the sprite's screen
 * position. PlayKey switches clips in place when the new detail uses the same collection and
 * reloads otherwise.
 */
using UnityEngine;

public class GMAnimatedSprite : tk2dAnimatedSprite
{ 
    public SpriteDetails _spriteDetail; 
    
    private GmBox _hitbox;
    private Vector2 _pixelSize;
    private float _rotation;

	public string _ID = string.Empty;

    public GMAnimatedSprite()
    { 
    }

    public GMAnimatedSprite(string detailID)
    {
        SetAnimationDetails(detailID);
    }

    protected new void Awake()
    {
        // Only sprites that already have an animation library are set up here; others wait for
        // SetAnimationDetails.
        base.Awake();
        if (anim != null)
            SetupAnimatedSprite();
    }

    public void SetParent(GameObject parent)
    {
        transform.parent = parent.transform;
    }

    public void SetAnimationDetails(string detailID)
    {
        SpriteDetails det = SpriteData.GetInstance().GetAnimatedSpriteDetails(detailID);
        // Loads from the ZOMBIE1 folder by the detail's collection; a missing prefab leaves the
        // sprite unchanged.
        GameObject animobj = PrefabManager.GetInstance().GetPrefab("SpriteAnimations/ZOMBIE1/" + det._collection); 

        if (animobj == null)
            return;

        anim = animobj.GetComponent<tk2dSpriteAnimation>();
        _spriteDetail = det;
		_ID = detailID;

		gameObject.name = _ID;

        SetupAnimatedSprite();
    }

    public void SetAnimationDetails(string animation, string clip)
    {
        GameObject animobj = PrefabManager.GetInstance().GetPrefab("SpriteAnimations/" + animation);

        if (animobj == null)
            return;

        anim = animobj.GetComponent<tk2dSpriteAnimation>();
        _spriteDetail._collection = animation;
        _spriteDetail._name = clip;

        SetupAnimatedSprite();
    }

    public void SetupAnimatedSprite()
    {
        // Turn off shadow drawing
        renderer.castShadows = false;
        renderer.receiveShadows = false;

        // With no collection assigned, the first frame of the first clip supplies one so Build has
        // something to draw.
        if (Collection == null)
        {
            Collection = anim.clips[0].frames[0].spriteCollection;
            spriteId =  anim.clips[0].frames[0].spriteId;
        }
        Build();
        Play(_spriteDetail._name);

        float pixelWidth = anim.clips[0].frames[0].spriteCollection.materials[0].mainTexture.width;
        float pixelHeight = anim.clips[0].frames[0].spriteCollection.materials[0].mainTexture.height;
        tk2dSpriteDefinition def = anim.clips[0].frames[0].spriteCollection.spriteDefinitions[0];
        // Pixel size is texture size times the UV span of the collection's first sprite; for
        // example, a 512-wide texture with u from 0.25 to 0.5 gives 128.
        _pixelSize.x = pixelWidth * (def.uvs[1].x - def.uvs[0].x);               
        _pixelSize.y = pixelHeight * (def.uvs[2].y - def.uvs[0].y);     // Height uses the texture height ratio
        
        // Created once and updated afterwards, so repeated setups reuse the same box.
        if (_hitbox == null)
            _hitbox = new GmBox(GetPosition(), _pixelSize);
        else
            _hitbox.UpdateGmBox(GetPosition(), _pixelSize);
        
        // Do not allow spites to rotate
        _rotation = 0;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
     
    public void SetPosition(float pixelX, float pixelY)
    {
        Vector3 pos = ScreenUtils.ScreenToWorld(pixelX, pixelY);
        pos.z = transform.localPosition.z;
        transform.localPosition = pos;

        //Center position
        Vector2 center = new Vector2(pixelX, pixelY);
        _hitbox.SetCenterPosition(center);
    } 

    public void SetPosition(Vector2 screenpos)
    {
        SetPosition(screenpos.x, screenpos.y);
    }

    public Vector2 GetPosition()
    {
        return ScreenUtils.WorldToScreen(transform.localPosition);
    }
     
    public bool HitTest(float pixelX, float pixelY)
    {
        //Updates hit box from its unrotated state
        _hitbox.UpdateGmBox(GetPosition(), _pixelSize);

        // Hidden sprites never report a hit.
        return _hitbox.HitTest(pixelX, pixelY) && IsVisible();
    }
     
    public void PlayKey(string key)
    {       
        SpriteDetails det = SpriteData.GetInstance().GetAnimatedSpriteDetails(key);

        // Same collection means the library is already loaded and only the clip name changes;
        // otherwise the whole prefab is reloaded for the key.
        if (det._collection == _spriteDetail._collection)
        {
            Play(det._name);
            _spriteDetail = det;
        }else{
            SetAnimationDetails(key);
        }
    }
     
    public void SetAlpha(float alpha)
    {
        alpha = Mathf.Clamp(alpha, 0, 1);
        Color col = color;
        // Index 3 is the alpha channel.
        col[3] = alpha;
        color = col;
    }
     
    public float GetAlpha()
    {
        return color[3];
    }
     
    public void SetVisible(bool visibility)
    {
        gameObject.SetActive(visibility);
        Debug.Log("SetVisible: "  + visibility);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void SetRotation(float angleDegrees)
    {
        _rotation = angleDegrees;
        transform.localRotation = Quaternion.AngleAxis(_rotation, new Vector3(0, 0, 1));
    }

    public float GetRotation()
    {
        return _rotation;
    }
     
    public bool IsFlipped()
    {
        // A negative tk2d x scale counts as flipped.
        return scale.x < 0;
    }

    public void UndoFlip()
    { 
        if (IsFlipped())
            FlipX();
    }
}
