/*
 * Finds the Android expansion file through GooglePlayDownloader and starts a fetch if the main
 * file is missing. It then polls until that file's path appears and loads it, setting gotOBB on
 * success or aborting the app if no path turns up.
 */
using UnityEngine;
using System.Collections;

public class DownloadObb : MonoBehaviour
{
	public bool gotOBB = false;
	private string expPath;

	public void GetOBB()
	{
		// In the editor nothing is fetched, so gotOBB stays false.
		if (Application.isEditor == true) return;

		Debug.Log("Attempting to get external storage...");

		expPath = GooglePlayDownloader.GetExpansionFilePath();

		if (expPath != null)
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			Debug.Log("Mainpath = " + mainPath);
			
			if (mainPath == null)
			{
				GooglePlayDownloader.FetchOBB();
			}

			StartCoroutine(GetOBBRoutine());
		}
		else
		{
			Debug.Log("External storage is not available!");
		}
	}

	private IEnumerator GetOBBRoutine()
	{
		// With 60 polls half a second apart, it gives up after about 30 seconds.
		int maxGetPathCount = 60;
		string mainPath = null;

		do
		{
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			Debug.Log("waiting for mainPath " + mainPath);
			maxGetPathCount--;

			if (maxGetPathCount <= 0)
			{
				break;
			}
		}
		while (mainPath == null);

		// This catches both a timeout, which leaves the path null, and an empty path.
		if (string.IsNullOrEmpty(mainPath))
		{
			string message = "Oh no!";
			string reason = "Your app install is corrupt! Please download the game again from the Play Store.";
			yield return StartCoroutine(GameSession.AbortApplication(message, reason));
		}
		else
		{
			Debug.Log("Starting obb download or loading from cache");
			string uri = "file://" + mainPath;
			WWW www = WWW.LoadFromCacheOrDownload (uri, 0);
			yield return www;

			// On error gotOBB stays false and only a log entry is written.
			if (www.error == null)
			{
				gotOBB = true;
			}
			else
			{
				Debug.LogError("Error getting obb! Msg: " + www.error);
			}
		}
	}
}
