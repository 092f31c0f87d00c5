/*
 * Decides whether the app needs an Android expansion (OBB) file and, when one is needed, starts a
 * single fetch through GooglePlayDownloader. It then polls every half second until the main OBB
 * path appears. The two public flags report progress to callers and are reset whenever the
 * component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayDownloadObb : MonoBehaviour
{
    public bool downloadFinished { get; private set; }

    public bool downloadStarted { get; private set; }

    private void OnEnable()
    {
        this.downloadFinished = false;
        this.downloadStarted = false;
    }

    /// <summary>
    /// Both checks must pass: the Unity platform must be Android and the downloader must report
    /// that it is running on Android. Elsewhere no OBB is used.
    /// </summary>
    public static bool MustUseObbFile()
    {
        if ((Application.platform == RuntimePlatform.Android) && (GooglePlayDownloader.RunningOnAndroid()))
        {
            return true;
        }
        return false;
    }

    public static bool MustDownloadObbFile()
    {
        // Outside Android this returns false. On Android it returns true when there is no external
        // storage path or no main OBB file yet.
        if (MustUseObbFile())
        {
            string expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
            if (expansionFilePath == null)
            {
                Debug.LogWarning("External storage is not available!");
                return true;
            }
            if (GooglePlayDownloader.GetMainOBBPath(expansionFilePath) == null)
            {
                return true;
            }
        }
        return false;
    }

    public void DownloadObbFile()
    {
        // The started flag makes repeated button presses start only one fetch and one polling
        // coroutine per enable.
        if (!this.downloadStarted)
        {
            this.downloadStarted = true;
            GooglePlayDownloader.SetPublicKey(AppController.appController.googlePlayBase64EncodedRSAPublicKey);
            GooglePlayDownloader.FetchOBB();
            string expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
            base.StartCoroutine(this._downloadObbFile(expansionFilePath));
        }
    }

    protected IEnumerator _downloadObbFile(string expPath)
    {
        string mainPath;
        // The first check happens only after the initial 0.5 s wait. Polling continues while the
        // main path is null, and the finished flag is set only once a path is found.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("waiting mainPath " + mainPath);
        }
        while (mainPath == null);
        Debug.Log("wwww succeed ");
        this.downloadFinished = true;
    }
}
