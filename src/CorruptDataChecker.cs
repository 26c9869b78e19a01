using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Loads each save XML and deletes any that throws, recording deleted player files for the caller.
/// </summary>
public class CorruptDataChecker
{
	public List<string> corruptList = new List<string>();
	public bool mainFileCorrupted = false;
	private string[] playerList = null;
	
	public CorruptDataChecker ()
	{
	}
	
	public void CheckFiles()
	{
		// Check if the directory exists
		string saveXmlDirectory = string.Empty;
		// The files PlayerData writes: GM2AppData and the players' files in the persistent data path.
		saveXmlDirectory = Application.persistentDataPath;
		
		// Check the GM2AppData, which counts more since it contains the player list		
		CheckFile(saveXmlDirectory, "GM2AppData", false, true);
		CheckFile(saveXmlDirectory, "GameRecord", false, false);

		// Check the individual players
		if (!mainFileCorrupted)
		{
			// Stays null when the AppData file is missing or no AppData check succeeded.
			if (playerList == null)
				return;

			foreach (string p in playerList)
			{				
				CheckFile(saveXmlDirectory, p, true, false);
			}
		}
	}
	
	private void CheckFile(string path, string filename, bool promptDelete, bool masterPrompt)
	{
		GameAppData appData = new GameAppData();
		GameAppDataReader reader = new GameAppDataReader(appData, path, "/"+filename+".xml");
		
		try
		{
			reader.Execute();
			
			// Get the player list
			if (masterPrompt)
			{
				// Players are colon-separated; an empty value yields a single empty name.
				playerList = appData.GetString("All_Players", string.Empty).Split(':');
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("File "+filename+" corrupted. Deleting file. "+e.Message);
			if (promptDelete)
				corruptList.Add(filename);
			if (masterPrompt)
				mainFileCorrupted = true;
			// The file is deleted on any exception, whether from parsing or file access.
			File.Delete(path + "/" + filename + ".xml");
		}
	}
}
