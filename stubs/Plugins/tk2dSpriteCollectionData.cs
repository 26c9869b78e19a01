// Stand-in for 2D Toolkit's sprite collection data (tk2dSpriteCollectionData, tk2dSpriteDefinition).
using System.Collections.Generic;
using UnityEngine;

// One sprite of a collection: its place on the collection's atlas and its box at scale 1.
public class tk2dSpriteDefinition
{
	public enum FlipMode
	{
		None,
		Tk2d,
		TPackerCW
	}

	public string name;
	// Corners on the atlas: 0 bottom-left, 1 bottom-right, 2 top-left, 3 top-right.
	public Vector2[] uvs;
	public FlipMode flipped = FlipMode.None;
	public Material material;
	// Local box of the sprite at scale 1, centred on its origin, in world units.
	public Bounds bounds;
}

// A collection lists its sprites in one attribute: sprites="name:width:height;name2:width:height"
// (sizes in pixels). They are laid out one above the other on one atlas (power-of-two sides), so
// atlas size times a uv span gives the pixel size back, and a sprite is (pixels / PixelsPerUnit)
// world units across. A sprite's id is its place in the list, from 0.
public class tk2dSpriteCollectionData : MonoBehaviour
{
	// The game's screen is 768 pixels and 2 world units high.
	public const float PixelsPerUnit = 384f;

	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];
	public Texture[] textures = new Texture[0];

	private string _sprites = "";

	public string sprites
	{
		get { return _sprites; }
		set
		{
			_sprites = value ?? "";
			List<string> names = new List<string>();
			List<Vector2> sizes = new List<Vector2>();
			foreach (string entry in _sprites.Split(';'))
			{
				if (entry.Trim().Length == 0) continue;
				string[] parts = entry.Split(':');
				if (parts.Length != 3)
				{
					Debug.LogError("tk2dSpriteCollectionData: sprite entry '" + entry + "' is not name:width:height");
					continue;
				}
				names.Add(parts[0].TrimStart());
				sizes.Add(new Vector2(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture)));
			}
			float atlasWidth = 1f, atlasHeight = 1f, totalHeight = 0f;
			foreach (Vector2 size in sizes)
			{
				while (atlasWidth < size.x) atlasWidth *= 2f;
				totalHeight += size.y;
			}
			while (atlasHeight < totalHeight) atlasHeight *= 2f;
			Texture atlas = new Texture();
			atlas.width = (int)atlasWidth;
			atlas.height = (int)atlasHeight;
			Material material = new Material((Shader)null);
			material.mainTexture = atlas;
			textures = new Texture[] { atlas };
			materials = new Material[] { material };
			spriteDefinitions = new tk2dSpriteDefinition[names.Count];
			float top = 0f;
			for (int i = 0; i < names.Count; i++)
			{
				Vector2 size = sizes[i];
				float u = size.x / atlasWidth, v0 = top / atlasHeight, v1 = (top + size.y) / atlasHeight;
				top += size.y;
				tk2dSpriteDefinition def = new tk2dSpriteDefinition();
				def.name = names[i];
				def.uvs = new Vector2[] { new Vector2(0f, v0), new Vector2(u, v0), new Vector2(0f, v1), new Vector2(u, v1) };
				def.material = material;
				def.bounds = new Bounds(Vector3.zero, new Vector3(size.x / PixelsPerUnit, size.y / PixelsPerUnit, 0f));
				spriteDefinitions[i] = def;
			}
		}
	}

	// The id of the named sprite, or -1 when the collection has none of that name.
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i].name == name) return i;
		}
		return -1;
	}
}
