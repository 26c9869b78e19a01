/*
 * Holds one DeviceData per DeviceType, filled from an XML resource when constructed, and can build
 * a GENERIC entry at run time from the PC entry, the device's real resolution and memory, and the
 * ANDROID_1610_1280x800 entry. LoadData replaces the whole table. GetCurrentDeviceData rebuilds
 * the GENERIC entry before returning it, so the PC entry, and for shorter screens the tablet
 * entry, must already be loaded. CreateToolData turns every entry into a DeviceDataTool.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using UnityEngine;

public class DeviceDataManager
{
	private Dictionary<DeviceType, DeviceData> _deviceDatabase = new Dictionary<DeviceType, DeviceData>();
	
	private static string[] ids;
	public DeviceDataManager ()
	{
		ids = new string[21];
		// Holds the names of enum values 0 to 20; a number with no matching member turns into its
		// digits.
		for (int i=0; i<21; i++)
		{
			ids[i] = ((DeviceType)i).ToString();
		}
	
		LoadData ("Data/DeviceData");
	}
	
	public void LoadData(string filePath)
	{
		_deviceDatabase.Clear ();
		List<XmlNode> topNodes = new List<XmlNode>();
						
		topNodes = XMLReaderUtils.ParseXMLByElementName(filePath, "AllDeviceData", "device");
				
		foreach (XmlNode device in topNodes)
		{
			// Each device element needs id and scenes_for_offsets attributes, and each child needs
			// a key and an invariant-culture value; a repeated key within one device makes
			// Dictionary.Add throw.
			int idInput = int.Parse(device.Attributes.GetNamedItem("id").Value);
			string scenesForOffsets = device.Attributes.GetNamedItem("scenes_for_offsets").Value;
			Dictionary<string, float> dataDictionary = new Dictionary<string, float>();
			foreach (XmlNode node in device.ChildNodes)
			{
				string key = node.Attributes.GetNamedItem("key").Value;
				float value = float.Parse (node.Attributes.GetNamedItem ("value").Value, CultureInfo.InvariantCulture);
				dataDictionary.Add (key, value);
			}
			
			DeviceData dataToAdd = new DeviceData(idInput, scenesForOffsets, dataDictionary);
			AddData (dataToAdd);
		}
	}
	
	public DeviceData GetCurrentDeviceData ()
	{
		// GENERIC is rebuilt on every call, so changes to the global resolution or memory show up;
		// other types are returned as loaded, or null if absent.
		if (GlobalVariables.DEVICE_TYPE == DeviceType.GENERIC)
		{
			CreateGenericData();
		}
	
		return GetDeviceData (GlobalVariables.DEVICE_TYPE);
	}
	
	//create a new generic set as based on the base, PC.
	//THe screen resolution height is an item in the xml file: we use that to begin the calc.
	public void CreateGenericData ()
	{
		Debug.Log("======== CREATING Generic Data() ==========");
		
		Dictionary<string, float> dataDictionary = new Dictionary<string, float>();
		
		//get the base data for PC as our foundation for generic
		DeviceData baseData = GetDeviceData (DeviceType.PC);
		
		// The PC entry must be loaded, or this throws on the null entry.
		float screenHeight = baseData.ScreenResolution.y;
		
		//work out some calculations..
		
		float screenRatio = Mathf.Clamp(screenHeight/GlobalVariables.DEVICE_SCREEN_RESOLUTION.y, 0.5f, 10);
		float xscreenRatio = screenRatio;

		Debug.Log(" screenRatio " + xscreenRatio + ", " + screenRatio);
		
		//---set the new screen resolution width and height
		dataDictionary.Add ("screen_resolutionX", screenHeight * GlobalVariables.DEVICE_SCREEN_RESOLUTION.x / GlobalVariables.DEVICE_SCREEN_RESOLUTION.y);
		dataDictionary.Add ("screen_resolutionY", screenHeight);
		
		dataDictionary.Add ("screen_maintainedX", baseData.ScreenResolution.x);
		dataDictionary.Add ("screen_maintainedY", baseData.ScreenResolution.y);
		
		Debug.Log(" GlobalVariables.DEVICE_SCREEN_RESOLUTION " + GlobalVariables.DEVICE_SCREEN_RESOLUTION);

		Debug.Log(" screen_resolution " + dataDictionary["screen_resolutionX"] + ", "+ dataDictionary["screen_resolutionY"]);
		Debug.Log(" baseData.ScreenResolution " + baseData.ScreenResolution);
		
		//---set the screen ratio
		dataDictionary.Add("screen_ratioX", xscreenRatio);
		dataDictionary.Add("screen_ratioY", screenRatio);
		
		//---set up the screen offsets, as based on the base aspect ratio
		float screenOffsetY = 0;
		
		float screenOffsetX = (baseData.ScreenResolution.x - dataDictionary["screen_resolutionX"])/ 2;
		
		dataDictionary.Add("screen_offsetX", screenOffsetX);
		dataDictionary.Add("screen_offsetY", screenOffsetY);
		
		//---set the camera paramaters
		float camPosY = 0;
		dataDictionary.Add("camera_positionX", 0);
		dataDictionary.Add ("camera_positionY", camPosY);
		dataDictionary.Add ("camera_positionZ", -1000);
		float camSize = 1;
		dataDictionary.Add ("camera_size", camSize);
		
		Debug.Log(" screen offsets, "+ screenOffsetX + "," + screenOffsetY);
		Debug.Log(" cam size and pos, " + camSize + ",     " + camPosY);
		
		//set the memory
		dataDictionary.Add ("ram", GlobalVariables.DEVICE_MEMORY);
		
		
		//---set the map angles
		if (xscreenRatio > 1)
		{
			// Reached only when the device is shorter than PC. Angles scale with how far the new
			// width lies from the tablet's: a width of 1024 against 1280 gives perc 0.2, so the
			// min angle is the tablet's times 0.6, clamped to 0.5-3.5, and the max is the tablet's
			// times 0.2, clamped to 16.3-19.
			DeviceData tabletData = GetDeviceData(DeviceType.ANDROID_1610_1280x800);

			float perc = Mathf.Abs(dataDictionary["screen_resolutionX"] - tabletData.ScreenResolution.x)/tabletData.ScreenResolution.x;
			dataDictionary.Add ("min_map_angle", Mathf.Clamp(tabletData.MinMapAngle * (1-2 * perc), 0.5f, 3.5f));
			dataDictionary.Add ("max_map_angle", Mathf.Clamp(tabletData.MaxMapAngle * (0 + 1 * perc), 16.3f, 19f));

			dataDictionary.Add ("min_map_skyx", tabletData.MinSkyX);
			dataDictionary.Add ("max_map_skyx", tabletData.MaxSkyX);
			
			Debug.Log ("MAP ANGLES: " + dataDictionary["min_map_angle"] + " to " + dataDictionary["max_map_angle"]);
		} else
		{
			// Fixed angles and sky limits apply to screens at least as tall as PC.
			dataDictionary.Add ("min_map_angle", 3.5f);
			dataDictionary.Add ("max_map_angle", 16.3f);
			
			dataDictionary.Add ("min_map_skyx", -2);
			dataDictionary.Add ("max_map_skyx", -0.2f);
		}
		
		//Then offset scenes if necessary
		string scenesWithOffsets = string.Empty;
		// Offset scenes are copied only for devices shorter than PC and joined with a bar, e.g.
		// 2|5|7. They come from whatever is stored under GENERIC: the loaded entry on the first
		// call and the generated one after it.
		if (GlobalVariables.DEVICE_SCREEN_RESOLUTION.y < baseData.ScreenResolution.y)
		{
			DeviceData genericData = GetDeviceData (DeviceType.GENERIC);

			List<int> sceneOffsets = genericData.GetOffsetScenesList ();
			for (int i=0;i<sceneOffsets.Count; i++)
			{
				if (i>0)
				{
					scenesWithOffsets +="|";				
				}
				scenesWithOffsets += sceneOffsets[i].ToString ();
			}
		}
		
		//Create the data
		DeviceData data = new DeviceData (20, scenesWithOffsets, dataDictionary);
		// Stored directly under GENERIC rather than through AddData, replacing any earlier entry.
		_deviceDatabase[DeviceType.GENERIC] = data;
	}
	
	public DeviceData GetDeviceData (DeviceType devicetype)
	{
		if (_deviceDatabase.ContainsKey (devicetype))
		{
			return _deviceDatabase[devicetype];		
		} else
		{
			return null;
		}
	}
	
	public void AddData (DeviceData devicedata)
	{
		if (devicedata == null)
		{
			return;
		}
	
		if (_deviceDatabase.ContainsKey (devicedata.Type))
		{
			_deviceDatabase [devicedata.Type] = devicedata;
		}else
		{
			_deviceDatabase.Add (devicedata.Type, devicedata);
		}
	}
	
	public Dictionary<DeviceType, DeviceDataTool> CreateToolData ()
	{
		Dictionary<DeviceType, DeviceDataTool> newData = new Dictionary<DeviceType, DeviceDataTool>();
		foreach(DeviceType key in _deviceDatabase.Keys)
		{
			DeviceDataTool dataToTool = new DeviceDataTool();
			
			dataToTool.CopyData (_deviceDatabase [key]);
			
			newData.Add (key, dataToTool);
		}
		
		return newData;
	}
	
	public string[] GetAllKeys()
	{
		// Returns the shared array itself, so changes made by one caller are seen by all.
		return ids;
	}
	
	public void Destroy()
	{
		_deviceDatabase.Clear ();
	}
}
