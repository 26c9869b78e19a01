/*
 * Extends the tk2d sprite with a rectangular screen-space hit box (GmBox), screen-coordinate
 * positioning, and colour, alpha, scale, flip and UV-crop helpers. Sprite data comes from a
 * collection prefab found through PrefabManager, and the hit box is then rebuilt from the rendered
 * bounds. The box is either bounds-derived or custom: UpdateHitBox keeps the size of a custom box
 * and only recentres it, while SetHitBox() recomputes it and clears the custom flag. The
 * screen-coordinate SetPosition overloads move the GameObject and recentre the hit box together,
 * so they expect the box to exist already.
 */
using UnityEngine;

public class GMSprite : tk2dSprite
{
	
	/// <summary>
	/// Holds the collection and image name recorded by SetSpriteDetails; the ID overload updates
	/// only the collection.
	/// </summary>
	private SpriteDetails _spriteDetail;
	private GmBox _hitbox;
	/// <summary>
	/// True when the box was set explicitly through SetHitBox(center, size); it decides how
	/// UpdateHitBox refreshes the box.
	/// </summary>
	private bool _customHitBox;
	private Vector2 _anchor;
	private float _rotation;
	/// <summary>
	/// Hit box size in pixels, taken from the extents of the bounds; SetScale multiplies it and
	/// GetSize returns it.
	/// </summary>
	public Vector2 _pixelSize;
	
	public GMSprite()
	{
		
		
	}
	
	public void SetSpriteDetails(string collectionname, string image)
	{
		// If the collection prefab is missing, the call does nothing and the current sprite and
		// hit box stay unchanged.
		GameObject spriteData = PrefabManager.GetInstance().GetPrefab(collectionname + "_Data/data");
		if(spriteData == null) return;
		
		_spriteDetail._collection = collectionname;
		_spriteDetail._name = image;
		tk2dSpriteCollectionData spriteCollection =  spriteData.GetComponent<tk2dSpriteCollectionData>();
		int spriteID = spriteCollection.GetSpriteIdByName(_spriteDetail._name);
		SwitchCollectionAndSprite(spriteCollection, spriteID);
		
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		
		// The box is rebuilt after the switch so it matches the bounds of the new image; this also
		// discards any custom hit box.
		SetHitBox();
		_rotation = 0f;
	}
	
	public void SetSpriteDetails(string collectionname, int imageID)
	{
		GameObject spriteData = PrefabManager.GetInstance().GetPrefab(collectionname + "_Data/data");
		if(spriteData == null) return;
		
		_spriteDetail._collection = collectionname;
		tk2dSpriteCollectionData spriteCollection =  spriteData.GetComponent<tk2dSpriteCollectionData>();
		int spriteID = imageID;
		SwitchCollectionAndSprite(spriteCollection, spriteID);
		// Build and MakePixelPerfect run before SetHitBox so the box is measured from the final
		// pixel-perfect size.
		Build();
		
		renderer.castShadows = false;
		renderer.receiveShadows = false;
		
		MakePixelPerfect();
		
		SetHitBox();
		_rotation = 0f;
	}
	
	public void SwitchSprite(string spriteName)
	{
		SwitchCollectionAndSprite(this.Collection,Collection.GetSpriteIdByName(spriteName));
		UpdateHitBox();
		
	}
	
	public SpriteDetails GetSpriteDetails()
	{
		return _spriteDetail;
	}
	
	public void SetDetailsQuick(tk2dSpriteCollectionData spriteCollection, int id)
	{
		SwitchCollectionAndSprite(spriteCollection, id);
		SetHitBox();
		_rotation = 0f;
	}
	
	public void SetAnimationDetailsQuick(tk2dSpriteCollectionData spriteCollection, int id)
	{
		SwitchCollectionAndSprite(spriteCollection, id);
		_rotation = 0f;
	}
	
	public void SetHitBox()
	{
		_customHitBox = false;
		_pixelSize.x = ScreenUtils.tk2dSizeToPixel(GetBounds().extents.x);
		_pixelSize.y = ScreenUtils.tk2dSizeToPixel(GetBounds().extents.y);
		// Because _anchor is half the size, the anchor term and the half-size term cancel and the
		// box centre equals the screen position of the sprite: size (100, 60) gives anchor (50,
		// 30), and x - 50 + 50 = x.
		_anchor = _pixelSize/2;
		Vector2 hitBoxPos = new Vector2(GetWorldPosition().x - _anchor.x + _pixelSize.x/2, GetWorldPosition().y + _anchor.y - _pixelSize.y/2);
		if(_hitbox == null)
		{
			_hitbox = new GmBox(hitBoxPos, _pixelSize);
		}
		else
		{
			_hitbox.UpdateGmBox(hitBoxPos, _pixelSize);
		}
	}
	
	
	public void SetHitBox(Vector2 center, Vector2 size)
	{
		if(_hitbox == null)
		{
			_hitbox = new GmBox(center, size);
		}
		else
		{
			_hitbox.UpdateGmBox(center,size);
		}
		_customHitBox = true;
	}
		
	public void UpdateHitBox()
	{
		if(_customHitBox)
		{
			_hitbox.UpdateGmBox(GetWorldPosition(), new Vector2(_hitbox.Width, _hitbox.Height));
		}
		else
		{
			SetHitBox();
		}
	}
	
	public void SetHitBoxCenter(float pixelX, float pixelY)
	{
		Vector2 newLocation = new Vector2(pixelX, pixelY);
		_hitbox.SetCenterPosition(newLocation);
	}
	
	public void SetParent(GameObject parent)
	{
		gameObject.transform.parent = parent.transform;
	}
	
	public GmBox GetHitBox()
	{
		// With no box and no custom flag, UpdateHitBox falls through to SetHitBox, which builds
		// the box from the bounds on first access.
		if(_hitbox == null)
		{
			UpdateHitBox();
		}
		return _hitbox;
	}
	
	public Bounds GetWorldBounds()
	{
		Bounds worldBounds = GetHitBox().GetWorldBounds();
		return worldBounds;
	}
	
	public void SetZLayer(float z)
	{
		Vector3 pos = gameObject.transform.localPosition;
		pos.z = z;
		gameObject.transform.localPosition = pos;
	}
	
	public GameObject GetGameObject()
	{
		return gameObject;
	}
	
	public void SetPosition(float pixelX, float pixelY)
	{
		Vector3 newLocation = ScreenUtils.ScreenToWorld(pixelX, pixelY);
		// The current depth is kept and only x and y come from the screen-to-world conversion; a
		// hit box must already exist, and it is recentred on the same pixel point.
		newLocation.z = gameObject.transform.position.z;
		gameObject.transform.position = newLocation;
		_hitbox.SetCenterPosition(new Vector2(pixelX, pixelY));
	}
	
	public void SetPosition(float pixelX, float pixelY, float worldZ)
	{
		Vector3 newLocation = ScreenUtils.ScreenToWorld(pixelX, pixelY);
		newLocation.z = (-1) * worldZ;
		gameObject.transform.position = newLocation;
		_hitbox.SetCenterPosition(new Vector2(pixelX, pixelY));
	}
	public void SetPosition(Vector2 screenpos)
	{
		SetPosition(screenpos.x, screenpos.y);
	}
	
	public void SetLocalPosition(float x, float y, float z = 0)
	{
		Vector3 newlocation;
		newlocation = Vector3.zero;
		newlocation.x = x;
		newlocation.y = y;
		newlocation.z = z;
		gameObject.transform.localPosition = newlocation;
	}
	
	public void SetWorldPosition(float x, float y, float z = 0)
	{
		Vector3 newlocation;
		newlocation = Vector3.zero;
		newlocation.x = x;
		newlocation.y = y;
		newlocation.z = z;
		gameObject.transform.position = newlocation;
	}
	
	public void SetWorldPosition(Vector3 pos)
	{
		gameObject.transform.position = pos;
	}
		
	public Vector2 GetPosition()
	{
		return ScreenUtils.WorldToScreen(gameObject.transform.localPosition);
	}
	
	public Vector2 GetAbsolutePosition()
	{
		return ScreenUtils.WorldToScreen(gameObject.transform.position);
	}
	
	public void LogHitbox()
	{
		Debug.Log("Hitbox: " + _hitbox._bottomLeft + "   " + _hitbox._topRight);
	}
	
	public Vector2 GetWorldPosition()
	{
		return ScreenUtils.WorldToScreen(gameObject.transform.position);
	}
		
	public bool HitTest(float pixelX, float pixelY)
	{
		if(_hitbox == null) return false;
		return _hitbox.HitTest(pixelX, pixelY);
	}
	
	public bool ColliderHitTest(float pixelX, float pixelY)
	{
		if(boxCollider == null) return false;
		
		// The ray is cast from Camera.main through Input.mousePosition, so the result depends on
		// the live pointer.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(boxCollider.Raycast(ray, out hit, 1100)) // 1100 gives it enough room to press slowly
		{
			return true;
		}
		return false;
	}
	
	public bool MeshColliderHitTest()
	{
		if(meshCollider == null) return false;
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(meshCollider.Raycast(ray, out hit, 1100)) // 1100 gives it enough room to press slowly
		{
			return true;
		}
		return false;
	}
	
	public void SetScale(float scaleValue)
	{
		scale = new Vector3(scaleValue, scaleValue, scaleValue);
		// The box is resized from the unscaled pixel size and recentred: scale 1.2 on a (100, 60)
		// sprite gives a (120, 72) box.
		if(_hitbox != null) _hitbox.UpdateGmBox(GetWorldPosition(), (scaleValue * _pixelSize));
	}
	
	public void SetScale(float scaleX, float scaleY, float scaleZ = 1f)
	{
		scale = new Vector3(scaleX, scaleY, scaleZ);
	}
	
	public float GetScale()
	{
		return scale.x;
	}
	
	public Vector2 GetSize()
	{
		return _pixelSize;
	}
	
	public void SetAlpha(float alpha)
	{
		// Values out of range are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
		alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
		Color spritecolor = color;
		spritecolor[3] = alpha;
		color = spritecolor;
	}
	
	public float GetAlpha()
	{
		return color[3];
	}
	
	public void SetColor(Color sprcolor)
	{
		
		// The current alpha replaces the incoming one: passing (1, 0, 0, 0.2) while alpha is 0.8
		// sets (1, 0, 0, 0.8).
		sprcolor[3] = color[3];
		color = sprcolor;
	}
	
	public void SetVisible(bool visibility)
	{
		gameObject.SetActive(visibility);
	}
	
	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}
	
	public void PushToFrontOf(GameObject reference)
	{
		// Places this sprite one unit below the world z of the reference and keeps its own x and
		// y.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, reference.transform.position.z - 1);
	}
	
	
	public void SetRotation(float angleDegrees)
	{
		_rotation = angleDegrees;
		
		gameObject.transform.localRotation = Quaternion.AngleAxis(_rotation,new Vector3(0f,0f,1f));
	}
	
	public float GetRotation()
	{
		return _rotation;
	}
	
	public bool IsFlipped()
	{
		return scale.x < 0f;
	}
	
	public bool IsFlippedY()
	{
		return scale.y < 0f;
	}
	
	public void UndoFlip()
	{
		// FlipX and FlipY are called only for axes whose scale is negative, so an unflipped sprite
		// is left alone.
		if(IsFlipped())
		{
			FlipX();
		}
		if(IsFlippedY())
		{
			FlipY();
		}
	}
	
	public void SetUVWidth(float widthRatio)
	{
		tk2dSpriteDefinition spriteDef = Collection.spriteDefinitions[spriteId];
		Mesh mesh = (Mesh)gameObject.GetComponent<MeshFilter>().mesh;
		if (spriteDef != null)
        {
            // When the definition is flipped, the crop is applied to the UV y coordinate of
            // vertices 1 and 3 instead of x.
            if (spriteDef.flipped != tk2dSpriteDefinition.FlipMode.None)
            {
                float x = spriteDef.uvs[0].y + (spriteDef.uvs[1].y - spriteDef.uvs[0].y)*widthRatio;
				Vector2 uv1 = new Vector2(spriteDef.uvs[1].x, x);
				Vector2 uv3 = new Vector2(spriteDef.uvs[3].x, x);
                Vector2[] uvSet = {
				spriteDef.uvs[0],
				uv1,
				spriteDef.uvs[2],
				uv3 };
				mesh.uv = uvSet;
            }
            else
            {
                // Vertices 1 and 3 move to a point widthRatio of the way from uvs[0].x to
                // uvs[1].x: from 0.2 to 0.6 at ratio 0.5, that gives 0.4.
                float y = spriteDef.uvs[0].x + (spriteDef.uvs[1].x - spriteDef.uvs[0].x)*widthRatio;
				Vector2 uv3 = new Vector2(y, spriteDef.uvs[3].y);
				Vector2 uv1 = new Vector2(y, spriteDef.uvs[1].y);
				Vector2[] uvSet = {
				spriteDef.uvs[0],
				uv1,
				spriteDef.uvs[2],
				uv3};
				mesh.uv = uvSet;
            }
			
			Vector3 newScale = gameObject.transform.localScale;
			// The x scale of the quad is set to the same ratio so the narrowed texture region is
			// not stretched; this replaces any earlier x scale.
			newScale.x = widthRatio;
			gameObject.transform.localScale = newScale;
        }
		else
		{
			UnityEngine.Debug.Log("MESH IS NULL");
		}
	}
	
	public void DestroySprite()
	{
		Object.Destroy(gameObject);
	}
	
	public static GMSprite CreateSprite(string collection, string image)
	{
		GameObject gOGMSprite = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GMSprite"));
		gOGMSprite.GetComponent<GMSprite>().SetSpriteDetails(collection, image);
		gOGMSprite.name = image;
		return gOGMSprite.GetComponent<GMSprite>();
	}
	
	public void SetHitIncrease(float hitIncrease)
	{
		if(_hitbox != null) _hitbox.SetHitIncrease(hitIncrease);
	}
	
	public void SetHitIncrease()
	{
		if(_hitbox != null) _hitbox.SetHitIncrease(GlobalVariables.HITTEST_INCREASE);
	}
}
