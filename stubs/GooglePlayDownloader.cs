// Stand-in for the Google Play APK expansion (OBB) downloader plugin: called members only. An Android service
// stand-in: the expansion file is there or missing as the static setting expansionFilePresent says (a test sets it);
// FetchOBB makes it present a few frames later. No file is written or read.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	/// <summary>Setting: whether the main expansion file is on the device.</summary>
	public static bool expansionFilePresent = false;

	/// <summary>Recorded: the key given to SetPublicKey.</summary>
	public static string publicKey;

	/// <summary>Recorded: how many times FetchOBB was called.</summary>
	public static int fetchCount;

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "Android", "obb", Application.bundleIdentifier);
	}

	/// <summary>The main expansion file's path, or null when it is missing.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null || !expansionFilePresent)
			return null;
		return Path.Combine(expansionFilePath, "main." + Application.version + "." + Application.bundleIdentifier + ".obb");
	}

	public static void SetPublicKey(string key)
	{
		publicKey = key;
	}

	public static void FetchOBB()
	{
		fetchCount++;
		UnityEngine.Purchasing.LaterFrame.Run(() => expansionFilePresent = true, 3);
	}
}
