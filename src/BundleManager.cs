using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BundleManager : Saveable {
	internal bool hasDownloadedBundles;
	public BundleDirectory dir;
	private float totalLoadProgress = 0;

	public event Action loadFinished;

	public static BundleManager instance {
		get {
			return Singleton<BundleManager>.instance;
		}
	}

	public List<BundleDescription> bundles = new List<BundleDescription>();
	public int maxSimultaneousLoads = 2;
	public bool clearCache = false;
	public bool debugOverrideLoad = false;

	internal string loadedLevelName;
	public bool ignoreDuplicateAssetWarning = false;
	public bool unloadLevelBundles;
	internal bool loadFailed;
	public string directoryName = "assetdirectory";
	public bool fakeLoadFail = true;

	public bool useLocalCache = true;
	public string localCachePath = "autobuild/iOS/cache/";
	public string bundleDownloadPath = "autobuild/iOS/bundles/";
	public string debugOverrideLoadURL = "file://Assets/StreamingAssets/Bundles/";

	public bool loadAllBundles = false;
	public bool cacheAllBundles = false;

	public bool unloadLevelBundlesAfterLoadingLevel = true;

	public override void Init() {
		if(Application.isWebPlayer)
			useLocalCache = false;

		StartCache();

		bundles = new List<BundleDescription>();

		// add the asset bundles from the asset manager
		for(int i=0; i<AssetManager.instance.assetLists.Count; i++) {
			AssetList al = AssetManager.instance.assetLists[i];
			if(al.bundle) {
				bundles.Add(new BundleDescription(al.name, BundleType.Assets));
			}
		}

		List<UnityEngine.Object> js = JsonManager.instance.NonSyncData.dataList;

		// pull out the scene list object from json data
		for(int i=0; i<js.Count; i++) {
			if(js[i].GetType() == typeof(SceneToBuildDataWrapper)) {
				SceneToBuildDataWrapper dataObj = (SceneToBuildDataWrapper)js[i];

				// add bundles for streamed levels
				for(int j=0; j<dataObj.data.entries.Length; j++) {
					SceneToBuildEntry entry = dataObj.data.entries[j];
					if(entry.bundle) {
						string name = Path.GetFileNameWithoutExtension(entry.path);
						bundles.Add(new BundleDescription(name, BundleType.Level));
					} else {
						string name = Path.GetFileNameWithoutExtension(entry.path);
						BundleDescription bd = new BundleDescription(name, BundleType.Level);
						bd.levelFromPlayer = true;
						bundles.Add(bd);
					}
				}
			}
		}

		CheckDirectory();

#if !UNITY_EDITOR
		bundleDownloadPath = MasterObject.build.remoteBundleURL + GeneratedBuildData.instance.svnRevision + "/";
#endif
		Debug.Log ("download path is "+bundleDownloadPath);

		if(loadAllBundles) {
			// load all assets -- this includes the levels
			for(int i=0; i<bundles.Count; i++) {
				if(bundles[i].type == BundleType.Assets) {
					bundles[i].loading = true;
				} else if(cacheAllBundles && !bundles[i].levelFromPlayer) {
					bundles[i].loading = true;
					bundles[i].unloadAfterCaching = true;
				}
			}
		} else if(cacheAllBundles) {
			for(int i=0; i<bundles.Count; i++) {
				if(!bundles[i].cached && !bundles[i].levelFromPlayer) {
					bundles[i].loading = true;
					bundles[i].unloadAfterCaching = true;
				}
			}
		}
	}

	public void StartCache() {
		if(!useLocalCache)
			return;

		if(Directory.Exists(GetLocalCachePath())) {
			// wipe out cached backcountry bundles
			string[] fi = Directory.GetFiles(GetLocalCachePath());
			foreach(string f in fi) {
				if(f.Contains("BackCountry_1") ||
				   f.Contains("BackCountry_2")) {
					GeneratedPlugin.DebugLog("deleting "+f);
					File.Delete(f);
				}
			}

			if(clearCache) {
				// delete everything in cache folder
				string[] files = Directory.GetFiles(GetLocalCachePath());

				foreach(string file in files) {
					GeneratedPlugin.DebugLog("deleting "+file);
					File.Delete(file);
				}
			}
			
			return;
		}
	}

	private string GetLocalCachePath() {
		if (Application.isEditor) {
			return Application.dataPath + "/../" + localCachePath;
		}
		return Application.persistentDataPath + "/" + localCachePath;
	}

	private void CheckDirectory() {
		for(int i=0; i<bundles.Count; i++) {
			BundleDescription bd = bundles[i];

			switch (bd.type) {
				case BundleType.Level:
					// check if this level is already in our player distro
					string levelname = bd.name;

					// check whether the level data is already in our player
					// in the editor we check using two different methods -- Application.* uses what exists in asset directories
					if (Application.isEditor) {
						float progress = Application.GetStreamProgressForLevel(levelname);
						if(progress > 0 && progress < 1) {
							// level is not done streaming
							// don't try to load it with the bundle loader
							bd.levelFromPlayer = true;
						} else if(progress == 1 && Application.CanStreamedLevelBeLoaded(levelname)) {
							// this level comes from standalone assets
							// don't try to load it with the bundle loader
							bd.levelFromPlayer = true;
						} 

						// check to see if bundle is downloadable -- when in editor, we try downloading bundles for a closer match to
						// how the game will normally load
						// unfortunately we need to check the above conditions first since we potentially need to 'stream' a level that's
						// in standalone builds

						if(useLocalCache) {
							if(File.Exists(GetLocalCachePath() + bd.GetFilename())) {
								GeneratedPlugin.DebugLog ("bundle already in cache: "+levelname);
								bd.cached = true;
							} else {
								GeneratedPlugin.DebugLog("bundle not found in cache: "+GetLocalCachePath()+bd.GetFilename());
							}
						}
					} else if(Application.isPlaying && useLocalCache) {
						if(File.Exists(GetLocalCachePath() + bd.GetFilename())) {
							GeneratedPlugin.DebugLog ("bundle already in cache: "+levelname);
							bd.cached = true;
						} else {
							GeneratedPlugin.DebugLog("bundle not found in cache: "+GetLocalCachePath()+bd.GetFilename());
						}
					}
					break;
				case BundleType.Assets:
					if(useLocalCache) {
						string name = bd.name;
						string ext = ".assetbundle";
						if(File.Exists(GetLocalCachePath() + name+ext)) {
							GeneratedPlugin.DebugLog ("bundle already in cache: "+name);
							bd.cached = true;
						}
					}
					break;
				case BundleType.Music:
					if(useLocalCache) {
						string name = bd.name;
						string ext = ".assetbundle";
						if(File.Exists(GetLocalCachePath() + name + ext)) {
							GeneratedPlugin.DebugLog ("bundle already in cache: "+name);
							bd.cached = true;
						}
					}
					break;
			} // switch
		}
	}

	public WWW MakeCacheLoader(string filename) {
		Debug.Log("MakeCacheLoader "+filename);
		string url = "file://"+ GetLocalCachePath()+filename;
		return new WWW(url);
	}

	public WWW MakeLoader(string filename) {

		string url = GetURL(filename);
		GeneratedPlugin.DebugLog("MakeLoader www loading: "+url);

		WWW www;
		if(useLocalCache) {
			www = new WWW(url);
		} else {
			www = WWW.LoadFromCacheOrDownload(url, 0);
		}

		return www;
	}

	public void RequestCacheAssets(string bundlename) {
		RequestLoadBundle(bundlename, true);
	}

	public void RequestLoadAssets(string bundlename) {
		RequestLoadBundle(bundlename, false);
	}

	private BundleDescription GetNamedBundle(string name) {
		for(int i=0; i<bundles.Count; i++)
			if(bundles[i].name == name)
				return bundles[i];
		return null;
	}

	public void RequestLoadBundle(string bundlename, bool unloadAfterCaching) {
		BundleDescription bd = GetNamedBundle(bundlename);

		if(bd == null) {
			GeneratedPlugin.DebugLogWarning("Bundle "+bundlename+" isn't an asset bundle");
			return;
		}

		if (unloadAfterCaching && bd.cached)
			return;

		if(bd.loading) {
			if(!ignoreDuplicateAssetWarning)
				GeneratedPlugin.DebugLogWarning("Bundle "+bundlename+" is already being loaded!");
		} else if(bd.loadedBundle != null) {
			if(!ignoreDuplicateAssetWarning)
				GeneratedPlugin.DebugLogWarning("Bundle "+bundlename+" has already been loaded!");
		} else {
			bd.loading = true;
		}

		bd.unloadAfterCaching = unloadAfterCaching;
	}

	public void StartLoading(BundleDescription bd) {
		Debug.Log ("start loading "+bd.GetFilename());

		if(useLocalCache && bd.cached) {
			bd.streamer = MakeCacheLoader(bd.GetFilename());
		} else {
			bd.streamer = MakeLoader(bd.GetFilename());
		}
		bd.HackLastLoadProgress = 0;
		bd.hackLoadFrameCount = 0;
	}

	private int GetNextUnusedPriority() {
		int maxPriority = 0;
		for(int i=0; i<bundles.Count; i++) {
			if(bundles[i].loading && bundles[i].loadPriority > maxPriority)
				maxPriority = bundles[i].loadPriority;
		}
		return maxPriority + 1;
	}

	public BundleDescription LoadLevel(string levelname, bool additive, bool async) {
		BundleDescription bd = GetNamedBundle(levelname);

		if(bd == null) {
			GeneratedPlugin.DebugLogWarning ("Got null bundle, failing to load level: " + levelname);

			return null;
		}

		bd.loading = true;
		bd.unloadAfterCaching = false;
		bd.loadLevel = true;
		bd.loadAdditive = additive;
		bd.loadAsync = async;

		bd.loadPriority = GetNextUnusedPriority();
		
		return bd;
	}

	public BundleDescription LoadLevel(string levelname) { return LoadLevel(levelname, false, false); }
	public BundleDescription LoadLevelAsync(string levelname) { return LoadLevel(levelname, false, true); }
	public BundleDescription LoadLevelAdditive(string levelname) { return LoadLevel(levelname, true, false); }
	public BundleDescription LoadLevelAdditiveAsync(string levelname) { return LoadLevel(levelname, true, true); }

	public AssetBundle LoadBundle(string bundlename) {
		BundleDescription bd = GetNamedBundle(bundlename);

		if(bd != null) {
			if(bd.loadedBundle == null) {
				return null;
			} else {
				return bd.loadedBundle;
			}
		} else {
			return null;
		}
	}

	// takes into account levels inside the player download and external levels
	internal bool CanLoadLevelBundle(string levelname) {
		BundleDescription bd = GetNamedBundle(levelname);
		if(bd == null) {
			if(Application.CanStreamedLevelBeLoaded(levelname))
				return true;
			else {
				GeneratedPlugin.DebugLogError("level "+levelname+" isn't in the assetdirectory and can't be loaded!");
				return false;
			}
		}

		if(bd.loadedBundle != null || bd.levelFromPlayer) {
			return true;
		} else {
			RequestLoadBundle(levelname, false);
			return false;
		}
	}

	// place assets in the asset bundle into the AssetManager
	public void LoadBundleToAssetManager(string bundlename) {
		AssetManager am = AssetManager.instance;

		 if(am == null) {
			GeneratedPlugin.DebugLogError("loading bundle to assetmanager when no asset is loaded.");
			return;
		}

		BundleDescription bd = GetNamedBundle(bundlename);

		if(bd.loadedBundle == null) {
			GeneratedPlugin.DebugLogWarning("trying to load bundle "+bundlename+" before loading is complete");
			return;
		}

		PutAssetsInAssetManager(bd, am);
	}

	public void LoadAllBundlesToAssetManager() {
		AssetManager am = AssetManager.instance;

		 if(am == null) {
			GeneratedPlugin.DebugLogError("loading bundle to assetmanager when no asset is loaded.");
			return;
		}

		for(int i=0; i<bundles.Count; i++) {
			BundleDescription bd = bundles[i];

			if(bd.type == BundleType.Assets) {
				if(bd.loading) {
					GeneratedPlugin.DebugLogWarning("trying to load bundle "+bd.name+" before loading is complete");
					return;
				}

				if(bd.loadedBundle != null) {
					PutAssetsInAssetManager(bd, am);
				}
			}
		}
	}

	protected void PutAssetsInAssetManager(BundleDescription bd, AssetManager am) {
		if(bd.loadedBundle == null) {
			GeneratedPlugin.DebugLogError("no loaded bundle for "+bd.name);
			return;
		}

		BundleContents bc = (BundleContents)bd.loadedBundle.mainAsset;

		if(bc == null) {
			GeneratedPlugin.DebugLogError("bundlecontents not found in asset bundle "+bd.name);
			return;
		}

		for(int i=0; i<bc.assets.Count; i++)
			am.AddAsset(bc.assets[i]);
	}

	public void UnloadBundle(string name) {
		BundleDescription bd = GetNamedBundle(name);

		if(bd == null) {
			GeneratedPlugin.DebugLogWarning("trying to unload bundle '"+name+"' which isn't in the directory!");
			return;
		}

		if(bd.type == BundleType.Music)
			return;

		if(!bd.levelFromPlayer) {
			if(bd.loadedBundle == null) {
				GeneratedPlugin.DebugLogWarning("trying to unload bundle '"+name+"' which isn't loaded!");
				return;
			}
			bd.loadedBundle.Unload(true);
			bd.loadedBundle = null;
		}
		bd.loading = false;
		
		bd.loadLevel = false;
		bd.levelLoaded = false;
	}

	public float GetLoadProgress() {
		return totalLoadProgress;
	}

	public bool BundleInCache(string bundlename) {
		BundleDescription bd = GetNamedBundle(bundlename);

		if(bd != null)
			return bd.cached;
		return false;
	}

	public void RetryFailedLoad() {
		if(!loadFailed)
			return;

		for(int i=0; i<bundles.Count; i++) {
			BundleDescription bd = bundles[i];

			if(bd.loadError) {
				bd.loadError = false;

				RequestLoadBundle(bd.name, bd.unloadAfterCaching);
			}
		}

		loadFailed = false;
	}

	protected void CheckStreamError(BundleDescription bd) {
		string error = bd.streamer.error;

		if(error == null) {
			bd.hackLoadFrameCount += 1;
			// hack for unity bug where if SLOW caching fails you just have to wait forever for it to retry
			if(bd.hackLoadFrameCount > 600) {
				if(bd.HackLastLoadProgress == bd.streamer.progress) {
					error = bd.name + " hack no progress";
				} else {
					bd.hackLoadFrameCount = 0;
					bd.HackLastLoadProgress = bd.streamer.progress;
				}
			}
		}

		if(error != null) {
			if(string.IsNullOrEmpty(error))
				Debug.LogWarning("empty error string?");
			
			GeneratedPlugin.DebugLogError("assetbundle stream error: "+bd.streamer.error);

			if(bd.cached && useLocalCache) {
				// delete the file and retry the download
				string path = GetLocalCachePath()+bd.GetFilename();
				GeneratedPlugin.DebugLog("Loading "+path+" from cache failed!");
				File.Delete(path);
				bd.cached = false;
				StartLoading(bd);

			} else {
				bd.streamer.Dispose();
				bd.streamer = null;
				
				bd.loadError = true;
				
				bd.loading = false;
				
				if(!loadFailed)
					loadFailed = true;
			}
		}
	}

	// run through our current bundles, 
	public void Update() {
		if(bundles == null)
			return;

		float progress = 0;
		int count = 0;

		BundleDescription doStartLoad = null;
		BundleDescription levelToLoad = null;
		
		int currentLoadCount = 0;

		for(int i=0; i<bundles.Count; i++) {
			BundleDescription bd = bundles[i];

			if(bd.cached && bd.unloadAfterCaching) {
				count += 1;
				progress += 1;
			}

			if(bd.loading || bd.loadLevel) {
				progress += bd.LoadProgress;
				count += 1;
			}

			if(bd.loading) {
				if(!bd.levelFromPlayer && bd.streamer != null) {
					// dl/cache in progress

					CheckStreamError(bd);

					if(!bd.loadError) {
						if(bd.streamer.isDone) {
							// if we're using local cache and we already have a loaded bundle, don't overwrite it
							if(bd.type != BundleType.Music &&
								 !bd.unloadAfterCaching) {
								bd.loadedBundle = bd.streamer.assetBundle;
								Debug.Log ("!bd.unloadAfterCaching");

								if(bd.type == BundleType.Assets) {
									AssetManager am = AssetManager.instance;
									PutAssetsInAssetManager(bd, am);
								}
							}

							bd.loading = false;

							// in-game webplayer will never cache
							if(!bd.cached && useLocalCache) {
								PutBundleInCache(bd);

								bd.loadedBundle = bd.streamer.assetBundle;
								// make sure to do this after bundle is put in cache because we verify against bd.cached
								if(bd.unloadAfterCaching) {
									UnloadBundle(bd.name);
								}
							}

							bd.streamer.Dispose();
							bd.streamer = null;

							// throw stuff away to prevent extraneous active references
							System.GC.Collect();
							Resources.UnloadUnusedAssets();
						} else {
							// progress can be really weird (1.0 during the download, but SOMETIMES
							// we still need to load from the stream progress
							currentLoadCount += 1;
						}
					}
				}


				if(bd.streamer == null && !bd.levelFromPlayer && bd.loadedBundle == null) {
					// should start loading
					if(doStartLoad == null || doStartLoad.loadPriority > bd.loadPriority)
						doStartLoad = bd;
				}
			}

			if(bd.loadLevel) {
				if(!bd.levelLoaded) {
					// should load level
					if(levelToLoad == null || bd.loadPriority < levelToLoad.loadPriority)
						levelToLoad = bd;
				} else {
					// level has been loaded
					// config specified to unload after loading the level
					UnloadBundle(bd.name);
				}
			}

			// weird state where there's nothing to load yet
			if(doStartLoad == null && bd.loading && bd.streamer == null && !bd.levelFromPlayer) {
				doStartLoad = bd;
			}
		}

		// make sure to do level loads before asset loads, since
		// we should not override level priority with doStartLoad
		if(levelToLoad != null) {
			if(levelToLoad.loadedBundle != null || levelToLoad.levelFromPlayer) {
				DoLevelLoad(levelToLoad);
			}
		}

		// prevent too many simultaneous loads, freezes may occur
		if(doStartLoad != null && currentLoadCount < maxSimultaneousLoads) {
			StartLoading(doStartLoad);
		}

		if(count > 0)
			progress /= count;
		else
			progress = 1;

		bool didFireLoadEvent = false;

		if(totalLoadProgress < 1 && progress == 1)
			didFireLoadEvent = true;

		totalLoadProgress = progress;

		// make sure this event is fired AFTER we set what the completion is!
		if(didFireLoadEvent && loadFinished != null) {
			loadFinished();
		}
	}

	private void DoLevelLoad(BundleDescription bd) {
		if(bd.loadAsync) {
			if(bd.asyncOperation != null) {
				if(bd.asyncOperation.isDone) {
					bd.asyncOperation = null;
					bd.loadLevel = false;
					UnloadBundle(bd.name);
					bd.levelLoaded = true;
				}
			} else {
				AsyncOperation co;
				if(bd.loadAdditive) {
					co = Application.LoadLevelAdditiveAsync(bd.name);
				} else {
					co = Application.LoadLevelAsync(bd.name);
					loadedLevelName = bd.name;
				}
				bd.asyncOperation = co;
			}
		} else {
			if(bd.loadAdditive) {
				Application.LoadLevelAdditive(bd.name);
				bd.levelLoaded = true;
			} else {
				Application.LoadLevel(bd.name);
				bd.levelLoaded = true;
				loadedLevelName = bd.name;
			}
		}
	}

	private void PutBundleInCache(BundleDescription bd) {
		bd.cached = true;

		byte[] result = bd.streamer.bytes;
		string filename = bd.GetFilename();

		// save the actual asset bundle files for caching
		string path = GetLocalCachePath();

		try {
			if(!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}

			string fullpath = GetLocalCachePath() + filename;
			if(File.Exists(fullpath)) {
				File.Delete(fullpath);
			}
			FileStream f = File.Create(fullpath);
			f.Write(result, 0, result.Length);
			f.Close();
		} catch(IOException e) {
			bd.cached = false;

			bd.loadError = true;

			GeneratedPlugin.DebugLog ("error creating cache: "+e);
			
			loadFailed = true;
		}
	}

	// Resolves which server this bundle will load from
	internal string GetURL(string filename) {

		// trim spaces because they cause problems with the asset bundle protocol
		filename = filename.Replace(" ","%20");

		string url;
		if((Application.platform == RuntimePlatform.WindowsEditor) ||
			 (Application.platform == RuntimePlatform.OSXEditor) ||
			 (Application.platform == RuntimePlatform.WindowsPlayer) ||
			 (Application.platform == RuntimePlatform.OSXPlayer)) {
			// current default preferences: iOS Device and Webplayer set to autobuild/iOS/bundles

			if(debugOverrideLoad) {
				url = debugOverrideLoadURL+"assetbundles/"+filename;
			} else if(!bundleDownloadPath.StartsWith("http:")) {
				// we will always load from file.
				url = "file://" + Application.dataPath +"/../"+ bundleDownloadPath + filename;
			} else {
				url = bundleDownloadPath + filename;
			}
			
		} else if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.OSXWebPlayer) {
			url = Application.dataPath +"/assetbundles/"+filename;
		} else {
			url = bundleDownloadPath + filename;
		}

		return url;
	}
}
