/*
 * Downloads the scene asset bundles listed in the JSON-managed scene entries and loads scenes one
 * at a time through a queue. Init builds the bundle list from entries flagged for bundling and can
 * start the background download coroutine. The public LoadLevel variants add a request to the
 * queue, and the first request starts ProcessLoadQueue. That coroutine drains the queue in order,
 * loading each scene either from its bundle or from build settings. The progress getters read the
 * same bundle list and queue that the coroutines update. Failed downloads are retried, and the
 * download pauses behind a dialog after three failures until ContinueDownloadCallback releases it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SimpleBundleManager : Saveable
{
	////////////////////////////////////////////////////////////////
	//
	//  Singleton
	//
	public static SimpleBundleManager instance
	{
		get
		{
			return Singleton<SimpleBundleManager>.instance;
		}
	}
	////////////////////////////////////////////////////////////////
	//
	//  public properties
	//
	public bool downloadOnInit = true;
	////////////////////////////////////////////////////////////////
	//
	//  private properties
	//
	private List<BundleData> bundles = new List<BundleData>();
	private List<LevelLoadData> loadQueue = new List<LevelLoadData>();
	private int loadQueueIndex;
	private int failedCount = 0;
	private bool pauseDownloadForErrorDialog = false;
	////////////////////////////////////////////////////////////////
	//
	//  public methods
	//
	public bool HasDownloadedAllBundles()
	{
		// An empty bundle list counts as fully downloaded.
		if(this.bundles.Count == 0) return true;
		for(int i = 0;i < this.bundles.Count;i++)
		{
			if(this.bundles[i].isDownloaded == false)
			{
				return false;
			}
		}
		return true;
	}

	public float GetTotalDownloadProgress()
	{
		// Finished bundles count as 1 and the total is averaged: with three bundles at done, 0.5
		// and 0, the result is (1+0.5+0)/3 = 0.5. An empty list gives 0, while
		// HasDownloadedAllBundles gives true.
		if(this.bundles.Count == 0)
		{
			return 0f;
		}
		float progress = 0f;
		for(int i = 0;i < this.bundles.Count;i++)
		{
			if(this.bundles[i].isDownloaded)
			{
				progress += 1f;
			}
			else
			{
				progress += this.bundles[i].downloadProgress;
			}
		}
	
		return progress/this.bundles.Count;
	}
	
	public bool IsDoneLoading()
	{
		// The queue is cleared only after ProcessLoadQueue finishes every entry, so this stays
		// false while any request is pending or running.
		return this.loadQueue.Count == 0;
	}
	
	public float GetLoadProgress()
	{
		if(this.loadQueue.Count == 0)
		{
			return 1f;
		}
		float progress = 0f;
		// Only entries up to the current index are summed, so requests still waiting do not lower
		// the average.
		for(int i = 0;i <= this.loadQueueIndex && i < this.loadQueue.Count;i++)
		{
			if(this.loadQueue[i] is LevelBundleLoadData)
			{
				LevelBundleLoadData levelLoadData = this.loadQueue[i] as LevelBundleLoadData;
				// Bundle entries weight download at 70% and scene load at 30%: a full download
				// with the load at 0.5 gives 0.7 + 0.15 = 0.85.
				progress += levelLoadData.bundleData.downloadProgress * .7f;
				progress += levelLoadData.loadProgress * .3f;
			}
			else
			{
				progress += this.loadQueue[i].loadProgress;
			}
		}
		return progress/(this.loadQueueIndex + 1);
	}
	
	public void DownloadAllBundles()
	{
		StartCoroutine(DownloadAllBundles_Coroutine());
	}
	
	public void LoadLevel(string scene)
	{
		LoadLevel(scene, false, false);
	}
	public void LoadLevelAsync(string scene)
	{
		LoadLevel(scene, false, true);
	}
	public void LoadLevelAdditive(string scene)
	{
		LoadLevel(scene, true, false);
	}
	public void LoadLevelAdditiveAsync(string scene)
	{
		LoadLevel(scene, true, true);
	}
	
	////////////////////////////////////////////////////////////////
	//
	//  private methods
	//
	
	private void LoadLevel(string scene, bool additive, bool async)
	{
		// The first bundle whose filename equals the scene name is used; with no match, the scene
		// is loaded from build settings.
		BundleData bundleData = null;
		for(int i = 0;i < this.bundles.Count;i++)
		{
			if(this.bundles[i].filename == scene)
			{
				bundleData = this.bundles[i];
				break;
			}
		}
		
		LevelLoadData levelLoadData = null;

		if(bundleData != null)
		{
			levelLoadData = new LevelBundleLoadData(bundleData, scene, additive, async);
		}
		else
		{
			levelLoadData = new LevelLoadData(scene, additive, async);
		}
		
		this.loadQueue.Add(levelLoadData);
		
		// A count of 1 means the queue was empty, so no processing coroutine is running. Later
		// requests are only appended, and the running loop picks them up.
		if(this.loadQueue.Count == 1)
		{
			StartCoroutine(ProcessLoadQueue());
		}
	}

	////////////////////////////////////////////////////////////////
	//
	//  Saveable methods
	//

	//Let the saveable init itself in any way you want
	public override void Init()
	{
		// Only SceneToBuildEntry values with the bundle flag set become BundleData, built from
		// their path.
		if(JsonManager.ManagedEntriesDictionary.ContainsKey(typeof(SceneToBuildEntry)))
		{
			Dictionary<int, ManagedEntry> levelsToBuild = JsonManager.ManagedEntriesDictionary[typeof(SceneToBuildEntry)];
			foreach(KeyValuePair<int, ManagedEntry> levelCombo in levelsToBuild)
			{
				SceneToBuildEntry sceneToBuildEntry = (levelCombo.Value as SceneToBuildEntry);
				if(sceneToBuildEntry != null && sceneToBuildEntry.bundle)
				{
					this.bundles.Add(new BundleData(sceneToBuildEntry.path));
				}
			}
		}
		if(this.downloadOnInit)
		{
			DownloadAllBundles();
		}
	}

	////////////////////////////////////////////////////////////////
	//
	//  Coroutine methods
	//
	
	private IEnumerator ProcessLoadQueue()
	{
		// The loop re-reads Count on every pass, so requests added while a scene loads are handled
		// in the same run.
		this.loadQueueIndex = 0;
		while(this.loadQueueIndex < this.loadQueue.Count)
		{
			AsyncOperation unloadAsync = Resources.UnloadUnusedAssets();

			while(!unloadAsync.isDone)
			{
				yield return 0;
			}
			
			if(this.loadQueue[this.loadQueueIndex] is LevelBundleLoadData)
			{
				// Yielding the started coroutine waits for the whole load before the index
				// advances.
				yield return StartCoroutine(LoadLevelFromBundle(this.loadQueue[this.loadQueueIndex] as LevelBundleLoadData));
			}
			else
			{
				yield return StartCoroutine(LoadLevelFromBuildSettings(this.loadQueue[this.loadQueueIndex]));
			}
			
			this.loadQueueIndex ++;

			AsyncOperation unloadToBeSafe = Resources.UnloadUnusedAssets();
			while(!unloadToBeSafe.isDone)
			{
				yield return 0;
			}
		}
		// Clearing the queue makes IsDoneLoading true and lets the next LoadLevel start a new
		// coroutine.
		this.loadQueue.Clear();
	}
	
	private IEnumerator LoadLevelFromBuildSettings(LevelLoadData levelLoadData)
	{
		if(levelLoadData.async)
		{
			AsyncOperation asyncOperation = null;
			if(levelLoadData.additive)
			{
				asyncOperation = Application.LoadLevelAdditiveAsync(levelLoadData.scene);
			}
			else
			{
				asyncOperation = Application.LoadLevelAsync(levelLoadData.scene);
			}
			while(!asyncOperation.isDone)
			{
				levelLoadData.loadProgress = asyncOperation.progress;
				yield return 0;
			}
		}
		else if(levelLoadData.additive)
		{
			Application.LoadLevelAdditive(levelLoadData.scene);
		}
		else
		{
			Application.LoadLevel(levelLoadData.scene);
		}
		// This is set on every path, including the synchronous loads, which report no intermediate
		// progress.
		levelLoadData.loadProgress = 1f;
	}
	
	private IEnumerator LoadLevelFromBundle(LevelBundleLoadData levelLoadData)
	{
		// Version 0 matches the version used by the download coroutine, so a bundle it cached is
		// reused here.
		WWW downloader = WWW.LoadFromCacheOrDownload(levelLoadData.bundleData.url, 0);
		while(!downloader.isDone)
		{
			// During the download, this entry's loadProgress is updated;
			// bundleData.downloadProgress is not.
			levelLoadData.loadProgress = downloader.progress;
			yield return 0;
		}
		
		// On error the entry keeps its last progress value and isDownloaded stays unchanged, and
		// the queue moves on.
		if (!string.IsNullOrEmpty(downloader.error))
		{
			GeneratedPlugin.DebugLogError("error downloading bundle \"" + levelLoadData.bundleData.filename + "\". Error: " + downloader.error);
		}
		else
		{
			AssetBundle loader = downloader.assetBundle;
			if (loader != null)
			{
				if(levelLoadData.async)
				{
					AsyncOperation asyncOperation = null;
					if(levelLoadData.additive)
					{
						asyncOperation = Application.LoadLevelAdditiveAsync(levelLoadData.scene);
					}
					else
					{
						asyncOperation = Application.LoadLevelAsync(levelLoadData.scene);
					}
					while(!asyncOperation.isDone)
					{
						yield return 0;
						levelLoadData.loadProgress = asyncOperation.progress;
					}
				}
				else if(levelLoadData.additive)
				{
					Application.LoadLevelAdditive(levelLoadData.scene);
					yield return 0;
				}
				else
				{
					Application.LoadLevel(levelLoadData.scene);
					yield return 0;
				}
				// Unload(false) releases the bundle but keeps the objects already loaded from it,
				// so the scene just loaded stays intact.
				loader.Unload(false);
				Destroy(loader);
				loader = null;
				levelLoadData.bundleData.isDownloaded = true;
				
				levelLoadData.loadProgress = 1f;
			}
			else
			{
				GeneratedPlugin.DebugLogError("error failed to get bundle from download??? ");
			}
			
			downloader.Dispose();
			downloader = null;
		}
	}
	
	private IEnumerator DownloadAllBundles_Coroutine()
	{
		yield return 0;
		// Once the flag is written as 1 at the end, later runs mark every bundle downloaded
		// without checking the cache.
		bool hasDownloadedAllBundles = (PlayerPrefs.GetInt("SimpleBundleManager.hasDownloadedAllBundles", -1) == 1) ? true : false;
		if(hasDownloadedAllBundles)
		{
			
			for(int i = 0;i < this.bundles.Count;i++)
			{
				this.bundles[i].isDownloaded = true;
				this.bundles[i].downloadProgress = 1f;
			}
		}
		else
		{
			for(int i = 0;i < this.bundles.Count;i++)
			{
				if(this.bundles[i].isDownloaded)
				{
					continue;
				}
				// Cached bundles are marked downloaded without a fetch. Their downloadProgress is
				// left unchanged, but GetTotalDownloadProgress counts them as 1 anyway.
				if (Caching.IsVersionCached(this.bundles[i].url, 0))
				{
					this.bundles[i].isDownloaded = true;
				}
				else
				{
					WWW downloader = WWW.LoadFromCacheOrDownload(this.bundles[i].url, 0);
					
					bool failed = false;
					
					while(!downloader.isDone)
					{
						yield return 0;
						this.bundles[i].downloadProgress = downloader.progress;
					}
					
					if (!string.IsNullOrEmpty(downloader.error))
					{
						GeneratedPlugin.DebugLogError("error downloading bundle \"" + this.bundles[i].url + "\". Error: " + downloader.error);
						failed = true;
					}
					else
					{
						AssetBundle loader = downloader.assetBundle;
						if (loader != null)
						{
							// Unload(true) frees everything the bundle loaded, because this pass
							// only fills the cache.
							loader.Unload(true);
							Destroy(loader);
							this.bundles[i].isDownloaded = true;
						}
						else
						{
							GeneratedPlugin.DebugLogError("error failed to get bundle from download? Attempted to download from url: " + this.bundles[i].url);
							failed = true;
						}
						loader = null;
					}
					
					downloader.Dispose();
					downloader = null;

					AsyncOperation asyncUnload = Resources.UnloadUnusedAssets();
					while(!asyncUnload.isDone)
					{
						yield return 0;
					}

					System.GC.Collect();
					if(failed)
					{
						this.failedCount ++;
						// Together with the loop's i++, this retries the same bundle. failedCount
						// is not reset on success, so the three failures can come from different
						// bundles.
						i--;
						// After the callback resets the count to 0, another three failures show
						// the dialog again.
						if(this.failedCount == 3)
						{
							this.pauseDownloadForErrorDialog = true;
							DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString((ManagedEntryRef)990882873), Util.GetLocalizedString((ManagedEntryRef)1523656748), ContinueDownloadCallback);
							// The download waits here until ContinueDownloadCallback clears the
							// pause flag.
							while(this.pauseDownloadForErrorDialog)
							{
								yield return 0;
							}

						}
					}
				}
			}
		}
		// The flag is written after the loop finishes, whether or not every download succeeded.
		PlayerPrefs.SetInt("SimpleBundleManager.hasDownloadedAllBundles", 1);
	}
	
	/// <summary>
	/// Passed to the error dialog. It resets the failure count and releases the wait loop in
	/// DownloadAllBundles_Coroutine.
	/// </summary>
	private void ContinueDownloadCallback(MUIElement element)
	{
		this.failedCount = 0;
		this.pauseDownloadForErrorDialog = false;
	}
}
