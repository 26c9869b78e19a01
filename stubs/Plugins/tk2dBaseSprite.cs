// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite): a sprite of a collection, shown by the object's renderer.
using UnityEngine;

// The sprite takes its size from its collection's definition times scale (a negative scale flips
// it); the object's MeshRenderer shows that box (its bounds follow the sprite), and its MeshFilter
// holds a quad with the sprite's uvs.
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class tk2dBaseSprite : MonoBehaviour
{
	private tk2dSpriteCollectionData _collection;
	private int _spriteId;
	private string _pendingName;
	private Vector3 _scale = Vector3.one;
	private Color _color = Color.white;

	public tk2dSpriteCollectionData Collection
	{
		get { return _collection; }
		set
		{
			_collection = value;
			if (_pendingName != null && _collection != null) CurrentSpriteName = _pendingName;
			Refresh();
		}
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			_spriteId = value;
			Refresh();
		}
	}

	// The name of the sprite shown. Setting it picks that sprite of the collection (once the
	// collection is known, when set first).
	public string CurrentSpriteName
	{
		get
		{
			tk2dSpriteDefinition def = GetCurrentSpriteDef();
			return def != null ? def.name : _pendingName;
		}
		set
		{
			_pendingName = value;
			if (_collection == null) return;
			_pendingName = null;
			int id = _collection.GetSpriteIdByName(value);
			if (id < 0) Debug.LogWarning("tk2d: no sprite '" + value + "' in collection '" + _collection.name + "'");
			spriteId = id;
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			Refresh();
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			Refresh();
		}
	}

	public BoxCollider boxCollider
	{
		get { return GetComponent<BoxCollider>(); }
	}

	// With no mesh of its own, a MeshCollider takes the box the renderer shows.
	public MeshCollider meshCollider
	{
		get { return GetComponent<MeshCollider>(); }
	}

	protected void Awake()
	{
		Build();
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		_collection = newCollection;
		_spriteId = newSpriteId;
		_pendingName = null;
		Build();
	}

	public int GetSpriteIdByName(string name)
	{
		return _collection.GetSpriteIdByName(name);
	}

	public void FlipX()
	{
		scale = new Vector3(-_scale.x, _scale.y, _scale.z);
	}

	public void FlipY()
	{
		scale = new Vector3(_scale.x, -_scale.y, _scale.z);
	}

	// The current definition, or null with no collection or an id outside it.
	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		if (_collection == null || _spriteId < 0 || _spriteId >= _collection.spriteDefinitions.Length) return null;
		return _collection.spriteDefinitions[_spriteId];
	}

	// The sprite's box in the object's own space: the definition's box times |scale|.
	public Bounds GetBounds()
	{
		tk2dSpriteDefinition def = GetCurrentSpriteDef();
		if (def == null) return new Bounds();
		Vector3 size = def.bounds.size;
		Vector3 center = def.bounds.center;
		return new Bounds(new Vector3(center.x * _scale.x, center.y * _scale.y, center.z * _scale.z),
			new Vector3(Mathf.Abs(size.x * _scale.x), Mathf.Abs(size.y * _scale.y), Mathf.Abs(size.z * _scale.z)));
	}

	// Sprites are never trimmed here, so this is GetBounds.
	public Bounds GetUntrimmedBounds()
	{
		return GetBounds();
	}

	// One screen pixel per atlas pixel: unit scale, keeping flips.
	public void MakePixelPerfect()
	{
		scale = new Vector3(Mathf.Sign(_scale.x), Mathf.Sign(_scale.y), Mathf.Sign(_scale.z));
	}

	public virtual void Build()
	{
		if (_collection != null && GetCurrentSpriteDef() == null)
		{
			Debug.LogWarning("tk2d: sprite id " + _spriteId + " is not in collection '" + _collection.name + "' (" + name + ")");
		}
		Refresh();
	}

	// Puts the current sprite into the object's renderer and mesh.
	private void Refresh()
	{
		if (gameObject == null) return;
		tk2dSpriteDefinition def = GetCurrentSpriteDef();
		Bounds bounds = GetBounds();
		Renderer shown = GetComponent<Renderer>();
		if (shown != null)
		{
			shown.localBounds = bounds;
			if (def != null) shown.sharedMaterial = def.material;
		}
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null)
		{
			Vector3 lo = bounds.min, hi = bounds.max;
			Mesh mesh = filter.mesh;
			mesh.vertices = new Vector3[] { new Vector3(lo.x, lo.y, 0f), new Vector3(hi.x, lo.y, 0f), new Vector3(lo.x, hi.y, 0f), new Vector3(hi.x, hi.y, 0f) };
			mesh.uv = def != null ? def.uvs : new Vector2[4];
			mesh.colors = new Color[] { _color, _color, _color, _color };
			mesh.triangles = new int[] { 0, 3, 1, 2, 3, 0 };
		}
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}
