/*
 * Parses animation XML files into SpriterAnimation objects and keeps them in a dictionary,
 * alongside a second dictionary of per-collection maps from image names to sprite IDs.
 * GetSpriterAnimation loads a name on its first request through AddSpriterAnimation, which reads
 * clips, frames and the bounding box. It then measures each image in the sprite collection to turn
 * file sizes into scales, and converts offsets to world units. GetSpriteID later resolves a frame
 * sprite's image to the ID that animated sprites draw with. GetInstance gives a lazily created
 * static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SpriterAnimationManager
{
    //all our animation datas come from XML and need to be stored and retrieved quickly
	public Dictionary<string, SpriterAnimation> _spriterDatabase;
	/// <summary>
	/// Keyed by collection name; several animation files that use one collection share one entry.
	/// </summary>
	public Dictionary<string, SpriterFrameSpriteNames> _spriterToTk2D;
	
	private static SpriterAnimationManager SINGLE_INSTANCE = null;
	
	public static SpriterAnimationManager GetInstance()
	{
		if(SINGLE_INSTANCE == null)
		{
			SINGLE_INSTANCE = new SpriterAnimationManager();
		}
		return SINGLE_INSTANCE;
	}
	
    public SpriterAnimationManager()
    {
		_spriterDatabase = new Dictionary<string, SpriterAnimation>();
		_spriterToTk2D = new Dictionary<string, SpriterFrameSpriteNames>();
    }
	
	public void Reset()
	{
		_spriterDatabase.Clear();
		_spriterToTk2D.Clear();
	}

    /// <summary>
    /// Under the main node it expects child 0 to hold hotspot groups of name, x and y, child 1 to
    /// hold clips between a skipped first child and a final bounding-box child, and each child from
    /// 2 on to be one frame. An empty collection argument means the collection has the animation's
    /// name. A file with no main nodes adds nothing.
    /// </summary>
    public void AddSpriterAnimation(string spriterName, string collection = "")
    {
		if(collection == string.Empty)
		{
			collection = spriterName;
		}
		
		// float.Parse below uses the invariant culture, so numbers in the file must use a dot as
		// decimal separator.
		System.Xml.XmlNodeList mainNodeList = XMLReaderUtils.GetMainNodes("Data/CharacterData/" + spriterName, "spriterdata");
		
		if(mainNodeList.Count == 0)
		{
			return;
		}

		//create animation
		SpriterAnimation spriterAnimation = new SpriterAnimation();

		System.Xml.XmlNode spriterDataNode = mainNodeList.Item(0).ChildNodes[0];
		
		//1. get hotspots
		for(int i = 0; i < spriterDataNode.ChildNodes.Count; i++)
		{
			System.Xml.XmlNode hotspotGroup = spriterDataNode.ChildNodes[i];

		    string frameName = hotspotGroup.ChildNodes[0].InnerText;
		    float x = float.Parse(hotspotGroup.ChildNodes[1].InnerText, CultureInfo.InvariantCulture);
		    float y = float.Parse(hotspotGroup.ChildNodes[2].InnerText, CultureInfo.InvariantCulture);
			
			spriterAnimation._frameHotspots.Add(frameName, new Vector2(x, y));
		}
		
		//2. get animations
		System.Xml.XmlNode animationsNode = mainNodeList.Item(0).ChildNodes[1];
		
		spriterAnimation._name = spriterName;
		
		// Starts at 1 and stops before the last child: the first child is skipped and the last is
		// the bounding box read below.
		for(int i = 1; i < animationsNode.ChildNodes.Count - 1; i++)
		{
            System.Xml.XmlNode actionNode = animationsNode.ChildNodes[i];
			
			SpriterAnimationData actionData;
			
			actionData = new SpriterAnimationData();
			actionData._animName = actionNode.ChildNodes[0].InnerText;
			actionData._frames = new List<SpriterFrameAnim>();
			
			// Child 0 of a clip is its name; each later child is one frame reference holding a
			// name and a duration.
			for(int j = 1; j < actionNode.ChildNodes.Count; j++)
			{
				System.Xml.XmlNode actionFrameNode = actionNode.ChildNodes[j];
				
				SpriterFrameAnim frameAnim;
				
				frameAnim = new SpriterFrameAnim();
				frameAnim._frameName = actionFrameNode.ChildNodes[0].InnerText;
				// The stored value is what Update counts down with Time.deltaTime, so a file value
				// of 10 becomes 0.1 s.
				frameAnim._duration = float.Parse(actionFrameNode.ChildNodes[1].InnerText, CultureInfo.InvariantCulture) / 100.0f;
				
				actionData._frames.Add(frameAnim);
			}

			// Dictionary.Add throws ArgumentException when two clips share a name.
			spriterAnimation._animations.Add(actionData._animName, actionData);
		}

		//3. box values
		System.Xml.XmlNode boundingNode = animationsNode.ChildNodes[animationsNode.ChildNodes.Count - 1];

		float top      = float.Parse(boundingNode.ChildNodes[0].InnerText, CultureInfo.InvariantCulture);
		float bottom      = float.Parse(boundingNode.ChildNodes[1].InnerText, CultureInfo.InvariantCulture);
		float right   = float.Parse(boundingNode.ChildNodes[2].InnerText, CultureInfo.InvariantCulture);
		float left    = float.Parse(boundingNode.ChildNodes[3].InnerText, CultureInfo.InvariantCulture);

		// Example: top 100, bottom -20, right 50 and left -50 give a rect at (-50, -20) that is
		// 100 wide and 120 high.
		spriterAnimation._box = new Rect(left, bottom, right - left, top - bottom);
		
		//loop through framespritenames/variableSpriteTransforms and store information
		SpriterFrameSpriteNames framesprites;
		
		framesprites = new SpriterFrameSpriteNames();
		
		framesprites._collection = collection;
		framesprites._nameToSpriteIDs = new Dictionary<string, int>();
		framesprites._originalSpriteSizes = new Dictionary<string, Vector2>();

		GameObject collectionDataPrefab = PrefabManager.GetInstance().GetPrefab("SpriteCollections/Characters/" + collection + "_Data/data");
		Assertion.AssertNotNull(collectionDataPrefab, "collectionDataPrefab - " + collection);
		tk2dSpriteCollectionData spriteCollectionData = collectionDataPrefab.GetComponent<tk2dSpriteCollectionData>();

		// Pixel sizes come from UV spans times the first texture's size, so every sprite is
		// measured against texture 0.
		float textureWidth = spriteCollectionData.textures[0].width;
		float textureHeight = spriteCollectionData.textures[0].height;
		float sw = 1.0f;
		float sh = 1.0f;
		float dtemp = 1.0f;

		// Largest sprite count over all frames; it sets how many parts each animated sprite
		// creates.
		int partCount = 0;
		//find sprite names that we'll need to add to this sprite
		for(int i = 2; i < mainNodeList.Item(0).ChildNodes.Count; i++)
		{
			System.Xml.XmlNode framespriteNode = mainNodeList.Item(0).ChildNodes[i];
			SpriterFrameData framedata = new SpriterFrameData();
			
			framedata._frameDataName = framespriteNode.ChildNodes[0].InnerText;
			
			// Child 0 is the frame name; each other child is one sprite transform.
			int count = framespriteNode.ChildNodes.Count - 1;
			
			if(count > partCount)
			{
				partCount = count;
			}
			
			for(int j = 1; j < framespriteNode.ChildNodes.Count; j++)
			{
				System.Xml.XmlNode spriteTransform = framespriteNode.ChildNodes[j];
				SpriterFrameSpriteData spriteData = new SpriterFrameSpriteData();
				
				// _index is the position within the frame node, starting at 1; tween matching
				// compares it between frames.
				spriteData._index = j;
				spriteData._image = spriteTransform.ChildNodes[0].InnerText;
				spriteData._color = float.Parse(spriteTransform.ChildNodes[1].InnerText, CultureInfo.InvariantCulture) /	16777215.0f;
				spriteData._alpha = float.Parse(spriteTransform.ChildNodes[2].InnerText, CultureInfo.InvariantCulture) /	100.0f;
				spriteData._angle = float.Parse(spriteTransform.ChildNodes[3].InnerText, CultureInfo.InvariantCulture);
				spriteData._xflip = int.Parse(spriteTransform.ChildNodes[4].InnerText);
				spriteData._yflip = int.Parse(spriteTransform.ChildNodes[5].InnerText);
				spriteData._width = float.Parse(spriteTransform.ChildNodes[6].InnerText, CultureInfo.InvariantCulture);
				spriteData._height = float.Parse(spriteTransform.ChildNodes[7].InnerText, CultureInfo.InvariantCulture);
				spriteData._x = float.Parse(spriteTransform.ChildNodes[8].InnerText, CultureInfo.InvariantCulture);
				spriteData._y = -1.0f * float.Parse(spriteTransform.ChildNodes[9].InnerText, CultureInfo.InvariantCulture);//flip y axis so that it's as you'd imagine
				
				// Each image is looked up and measured only once per load.
				if(framesprites._nameToSpriteIDs.ContainsKey(spriteData._image) == false)
				{
					string[] parts = spriteData._image.Split(new char[]{'\\'});

					if(parts.Length > 0)
					{
						string spriteName = parts[parts.Length - 1];
						// Keeps the text after the last backslash and drops its final four
						// characters, so parts\arm_l.png gives arm_l; a segment shorter than four
						// characters makes Substring throw.
						spriteName = spriteName.Substring(0, spriteName.Length - 4);

						int spriteID = spriteCollectionData.GetSpriteIdByName(spriteName);
						
						if(spriteID >= 0)
						{
							framesprites._nameToSpriteIDs.Add(spriteData._image, spriteID);
							
							tk2dSpriteDefinition spriteDefinition = spriteCollectionData.spriteDefinitions[spriteID];
							
							//size of sprite in pixels - use to set scale later
							if((int)spriteDefinition.flipped != 0)//1 = true, 0 = false
							{
								sw = (spriteDefinition.uvs[2].x - spriteDefinition.uvs[0].x) * textureWidth;
								sh = (spriteDefinition.uvs[1].y - spriteDefinition.uvs[0].y) * textureHeight;
								
								dtemp = sw;
								sw = sh;
								sh = dtemp;
							}
							else
							{
								sw = (spriteDefinition.uvs[1].x - spriteDefinition.uvs[0].x) * textureWidth;
								sh = (spriteDefinition.uvs[2].y - spriteDefinition.uvs[0].y) * textureHeight;
							}
							
							sw = Mathf.Round(sw);
							sh = Mathf.Round(sh);
							
							framesprites._originalSpriteSizes.Add(spriteData._image, new Vector2(sw, sh));
						}
					}
				}

				// If the image name was not found in the collection, no size was stored and this
				// lookup throws KeyNotFoundException.
				float spriteX = framesprites._originalSpriteSizes[spriteData._image].x;
				float spriteY = framesprites._originalSpriteSizes[spriteData._image].y;
				
				// Scale is file size over pixel size with the sign removed: 128 wide on a 64-pixel
				// sprite gives 2. Negative sizes are turned into flips below.
				spriteData._scaleX = Mathf.Abs(spriteData._width / spriteX);
				spriteData._scaleY = Mathf.Abs(spriteData._height / spriteY);
				
				if(spriteData._width < 0.0f)
				{
					//because -X is used for image flipping, scaled from different point
					//just flip it and take center point into account as rotation point is where object sits, which is then offset for its image being on top!
					spriteData._xflip = -1;
					// The hotspot is looked up under the image name, and a missing entry throws.
					spriteData._x -= 2.0f * spriterAnimation._frameHotspots[spriteData._image].x * Mathf.Cos(spriteData._angle * Mathf.Deg2Rad);
					spriteData._y -= 2.0f * spriterAnimation._frameHotspots[spriteData._image].x * Mathf.Sin(spriteData._angle * Mathf.Deg2Rad);
				}
				
				if(spriteData._height < 0.0f)
				{
					//3.0.205 - yflip
					spriteData._yflip = -1;
					spriteData._x += 2.0f * spriterAnimation._frameHotspots[spriteData._image].y * Mathf.Sin(spriteData._angle * Mathf.Deg2Rad);
					spriteData._y -= 2.0f * spriterAnimation._frameHotspots[spriteData._image].y * Mathf.Cos(spriteData._angle * Mathf.Deg2Rad);
				}
				
				// Offsets become world distances only after the flip corrections, which work in
				// file units.
				spriteData._x = ScreenUtils.ScreenDistanceToWorld(spriteData._x);
				spriteData._y = ScreenUtils.ScreenDistanceToWorld(spriteData._y);

				framedata._frameSprites.Add(spriteData);
			}
			
			spriterAnimation._frames.Add(framedata._frameDataName, framedata);
		}

		spriterAnimation._spriteCount = partCount;
		
        // Both results are stored even if an earlier load used the same names: the animation is
        // replaced and new sprite IDs are merged.
        AddSpriterAnimation(spriterAnimation);
		AddFrameSpriteNames(framesprites);
    }

    public void AddSpriterAnimation(SpriterAnimation sprAnimation)
    {
		if(_spriterDatabase.ContainsKey(sprAnimation._name) == false)
		{
			_spriterDatabase.Add(sprAnimation._name, sprAnimation);
		}
		else
		{
			_spriterDatabase[sprAnimation._name] = sprAnimation;
		}
    }
	
	/// <summary>
	/// For an existing collection only image names not yet known are added; existing IDs are kept,
	/// and framespr's size entries are not copied.
	/// </summary>
	public void AddFrameSpriteNames(SpriterFrameSpriteNames framespr)
	{
		if(_spriterToTk2D.ContainsKey(framespr._collection) == false)
		{
			_spriterToTk2D.Add(framespr._collection, framespr);
		}
		else
		{
			foreach(string name in framespr._nameToSpriteIDs.Keys)
			{
				if(_spriterToTk2D[framespr._collection]._nameToSpriteIDs.ContainsKey(name) == false)
				{
					_spriterToTk2D[framespr._collection]._nameToSpriteIDs.Add(name, framespr._nameToSpriteIDs[name]);
				}
			}
		}
	}
	
	/// <summary>
	/// An unknown collection logs an error and returns 0; an unknown image in a known collection
	/// makes the indexer throw KeyNotFoundException.
	/// </summary>
	public int GetSpriteID(string collection, string imageName)
	{
		if(_spriterToTk2D.ContainsKey(collection))
		{
			return _spriterToTk2D[collection]._nameToSpriteIDs[imageName];
		}
		Debug.LogError("_spriterToTk2D does not contain " + collection);
		return 0;
	}

	/// <summary>
	/// Loads from file on the first request for a name and caches it under that name, so later
	/// calls ignore the collection argument. Returns null and logs an error when loading stored
	/// nothing, as with a file that has no main nodes.
	/// </summary>
	public SpriterAnimation GetSpriterAnimation(string spriterName, string collection = "")
	{
		if(collection.Length == 0)
		{
			collection = spriterName;
		}
		
		if(_spriterDatabase.ContainsKey(spriterName))
		{
			return _spriterDatabase[spriterName];
		}
		
		AddSpriterAnimation(spriterName, collection);
		
		if(_spriterDatabase.ContainsKey(spriterName))
		{
			return _spriterDatabase[spriterName];
		}
		
		Debug.LogError("Problem with: " + spriterName);
		return null;
	}
}
