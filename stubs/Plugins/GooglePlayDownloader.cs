// Stand-in for the Google Play OBB downloader plugin (GooglePlayDownloader); nothing downloads.
using System.IO;
using UnityEngine;

/// <summary>
/// Reports Android and finds expansion files on disk only: the ordinal-first main or patch .obb in
/// a folder, else null.
/// </summary>
public static class GooglePlayDownloader
{
	// Folder looked in for the expansion files; null means <persistentDataPath>/obb.
	public static string ExpansionFolder;

	public static bool RunningOnAndroid()
	{
		return true;
	}

	public static string GetExpansionFilePath()
	{
		return ExpansionFolder ?? Path.Combine(Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Find(expansionFilePath, "main.*.obb");
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return Find(expansionFilePath, "patch.*.obb");
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: FetchOBB, nothing to download; expansion files are read from " + GetExpansionFilePath());
	}

	private static string Find(string folder, string pattern)
	{
		if (folder == null || !Directory.Exists(folder)) return null;
		string[] files = Directory.GetFiles(folder, pattern);
		if (files.Length == 0) return null;
		System.Array.Sort(files, System.StringComparer.Ordinal);
		return files[0];
	}
}
