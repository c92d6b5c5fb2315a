// Stand-in for the Google Play expansion-file (OBB) downloader plugin. The device's expansion folder is
// "obb" under Application.persistentDataPath; the main file is the "main.*.obb" found there, if any.
// FetchOBB starts no download.
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Directory.Exists(expansionFilePath) ? Directory.GetFiles(expansionFilePath, "main.*.obb").FirstOrDefault() : null;
	}

	public static void FetchOBB()
	{
	}
}
