/*
 * Gives an editable view of device display settings: each protected field of DeviceData gets a
 * read/write property, and CopyData fills this object from any other DeviceData through its
 * getters. The list of scene IDs that use offsets is held as plain ints, and each SceneType
 * overload casts to int and calls the int version. Adding skips IDs already present, so the list
 * never gets a duplicate through these methods. GetOffsetScenesString turns the list into one
 * pipe-separated string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeviceDataTool : DeviceData
{
	public DeviceDataTool(){ }
	
	public void CopyData(DeviceData data)
	{
		// Writes the fields directly, so a copied camera size skips the 0.1 lower bound that the
		// CameraSize setter applies.
		type = data.Type;
		screenResolution = data.ScreenResolution;
		screenMaintained = data.ScreenMaintained;
		screenRatio = data.ScreenRatio;
		screenOffset = data.ScreenOffset;
		cameraPosition = data.CameraPosition;
		cameraSize = data.CameraSize;
		deviceRAM = data.DeviceRAM;
		// Builds a new list, so adding or removing scenes here later leaves the source object's
		// list unchanged.
		scenesForOffsets = new List<int>(data.GetOffsetScenesList());
		minMapAngle = data.MinMapAngle;
		maxMapAngle = data.MaxMapAngle;
		minSkyX = data.MinSkyX;
		maxSkyX = data.MaxSkyX;
	}
	
	public DeviceType Type{
		get {return type;}
		set {type = value;}
	}
	
	public Vector2 ScreenResolution{
		get {return screenResolution;}
		set {screenResolution = value;}
	}
	
	public Vector2 ScreenMaintained{
		get {return screenMaintained;}
		set {screenMaintained = value;}
	}
	
	public Vector2 ScreenRatio{
		get {return screenRatio;}
		set {screenRatio = value;}
	}
	
	public Vector2 ScreenOffset{
		get {return screenOffset;}
		set {screenOffset = value;}
	}
	
	public Vector3 CameraPosition{
		get {return cameraPosition;}
		set {cameraPosition = value;}
	}
	
	public float CameraSize{
		get {return cameraSize;}
		set{
			float newValue = value;
			// Clamps only from below: setting 0 or -2 stores 0.1, while 0.1 and anything above it
			// are kept as given.
			if(newValue < 0.1f)
				newValue = 0.1f;
			cameraSize = newValue;
		}
	}
	
	public int DeviceRAM{
		get {return deviceRAM;}
		set {deviceRAM = value;}
	}
	
	/// <summary>
	/// Returns the live list rather than a copy, so a caller that edits it directly bypasses the
	/// duplicate check in AddOffsetScene.
	/// </summary>
	public List<int> GetOffsetScenesList()
	{
		return scenesForOffsets;
	}
	
	public void AddOffsetScene(SceneType scene)
	{
		AddOffsetScene((int)scene);
	}
	
	public void AddOffsetScene(int scene)
	{
		if(!ContainsOffsetScene(scene))
		{
			scenesForOffsets.Add(scene);
		}
	}
	
	public void RemoveOffsetScene(SceneType scene)
	{
		RemoveOffsetScene((int)scene);
	}
	
	/// <summary>
	/// The ContainsOffsetScene guard means a match exists, so removeIndex is never -1 when RemoveAt
	/// runs; only the first match is removed.
	/// </summary>
	public void RemoveOffsetScene(int scene)
	{
		if(ContainsOffsetScene(scene))
		{
			int removeIndex = -1;
			for(int index = 0; index < scenesForOffsets.Count; index++)
			{
				if(scenesForOffsets[index] == scene)
				{
					removeIndex = index;
					break;
				}
			}
			scenesForOffsets.RemoveAt(removeIndex);
		}
	}
	
	public bool ContainsOffsetScene(int sceneType)
	{
		return scenesForOffsets.Contains(sceneType);
	}
	
	public bool ContainsOffsetScene(SceneType sceneType)
	{
		return ContainsOffsetScene((int)sceneType);
	}
	
	public float MinMapAngle{
		get {return minMapAngle;}
		set {minMapAngle = value;}
	}
	
	public float MaxMapAngle{
		get {return maxMapAngle;}
		set {maxMapAngle = value;}
	}
	
	public float MinSkyX{
		get {return minSkyX;}
		set {minSkyX = value;}
	}
	
	public float MaxSkyX{
		get {return maxSkyX;}
		set {maxSkyX = value;}
	}
	
	/// <summary>
	/// For the list [3, 7, 12] this returns "3|7|12"; an empty list returns an empty string.
	/// </summary>
	public string GetOffsetScenesString()
	{
		string data = string.Empty;
		for(int index = 0; index < scenesForOffsets.Count; index++)
		{
			if(index > 0)
				data += "|";
			data += scenesForOffsets[index].ToString();
		}
		return data;
	}
}
