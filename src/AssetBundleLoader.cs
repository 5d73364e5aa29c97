/*
 * Downloads the file bundleName + ".unity3d" from downloadUrl on start, then loads the scene of
 * the same name, writing each step to a log list drawn on screen. Start begins the download and
 * the coroutine polls it each frame, while OnGUI only reads the list.
 */
using System.Collections;
using System.Collections.Generic;
 
using UnityEngine;
 
public class AssetBundleLoader : MonoBehaviour
{
    //
    // Instance variables
    //
	
    private WWW downloader;
	
    public string bundleName = string.Empty;
	private string localPath = "../Bundles/"; //If downloaded manually, this is the path for the file
    public string downloadUrl = "file://Assets/StreamingAssets/Bundles/";
    private List<string> consoleLog = new List<string>();
	
    //
    // Messages
    //
	private void Start()
	{
		// Kept across scene loads so the log stays on screen after LoadLevel.
		DontDestroyOnLoad(this);
		consoleLog.Add("Downloading: " + downloadUrl + bundleName + ".unity3d");
		downloader = new WWW(downloadUrl + bundleName + ".unity3d");
		StartCoroutine("WaitForDownload");
	}

	private IEnumerator WaitForDownload()
	{
		consoleLog.Add("Downloading: ");
		yield return 0;
		
		while(!downloader.isDone)
		{
			yield return 0;
			// Replaces the last line, so progress shows as one updating entry, e.g. 0.456 prints
			// 46%.
			consoleLog[consoleLog.Count-1] = "Downloading: " + (downloader.progress*100).ToString("N0") + "%";
		}
		
		if(!string.IsNullOrEmpty(downloader.error))
		{
			consoleLog.Add("DOWNLOAD ERROR: " + downloader.error);
		}
		
		consoleLog.Add("Done downloading bundle!");
		
		consoleLog.Add("Loading asset bundle into memory...");
		AssetBundle bundle = downloader.assetBundle;
		
		consoleLog.Add("Loading level \"" + bundleName + "\" from bundle...");
		Application.LoadLevel(bundleName);
		
		consoleLog.Add("Done!");
	}
	
	private void OnGUI()
	{
		Rect stringBoxRect = new Rect(10, 10, 800, 25);
		for(int i=0; i<consoleLog.Count; i++)
		{
			GUI.Label(stringBoxRect, consoleLog[i]);
			stringBoxRect.y+=25;
		}
	}
}
