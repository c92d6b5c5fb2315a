/*
 * Startup behaviour that initializes the disk cache, starts the license check, then loads Frontend
 * either at once or after the expansion download reports done.
 */
using UnityEngine;
using System.Collections;

public class LaunchScene : MonoBehaviour
{
    public DownloadObb downloadObb;
    public CheckLVLButton licenseCheck;
    public bool useAPKExpansionFiles = true;

    void Start()
    {
        GameInit();
    }

    void GameInit()
    {
        DiskCache.Initialize();
        Debug.Log("Checking license");
        licenseCheck.CheckLicense();

        if (useAPKExpansionFiles)
        {
            StartCoroutine(InitGameRoutine());
        }
        else
        {
            Application.LoadLevel("Frontend");
        }
    }


    IEnumerator InitGameRoutine()
    {
        Debug.Log("Getting obb file");
        downloadObb.GetOBB();
        // Polls once per frame until gotOBB turns true, with no timeout.
        while (downloadObb.gotOBB == false)
        {
            yield return 0;
        }
        Debug.Log("Loading frontend");
        Application.LoadLevel("Frontend");
        yield return 0;
    }

}
