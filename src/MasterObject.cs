/*
 * Bootstraps the game from one persistent object. Start destroys duplicates, then Initialize sets
 * frame rate and sleep mode, adds the analytics and JSON managers if absent, and waits for JSON
 * loading. It then resolves build settings and initialises dialogs, save data and the login chain.
 * After that it waits for asset bundles with a loading bar, spawns prefabs and sets initialized.
 * The class also picks the UI language and lazily loads the current BuildSetting, falling back to
 * empty settings.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;


public class MasterObject : MonoBehaviour 
{
    public SystemLanguage debugLanguage = SystemLanguage.Unknown;
	
	public int frameRate = 60; 
	
	public static bool localized = true;
	/// <summary>
	/// Falls back to English when no MasterObject instance exists.
	/// </summary>
	public static SystemLanguage GetLanguage()
	{
		if(instance != null)
		{
			return instance.Language();
		}
		
		return SystemLanguage.English;
	}
	
	/// <summary>
	/// debugLanguage overrides everything; otherwise the device language is used when localized is
	/// on, else English.
	/// </summary>
	SystemLanguage Language()
	{
		if(debugLanguage != SystemLanguage.Unknown)
		{
			return debugLanguage;
		}
		
		if(localized == true)
		{
			return Application.systemLanguage;
		}
		
		return SystemLanguage.English;
	}
		
    public static BuildSetting _build = null;
    public static BuildSetting build
    {
    	get
    	{
    		// Loaded on first access; that access reads the non-synced JSON files, and a build id
    		// of 0 means no build is configured.
    		if(_build == null)
    		{
    			JsonManager.instance.ReadNonSyncedJsonFiles();
    			
    			if(GeneratedBuildData.instance.build != 0)
    			{
    				_build = JsonManager.GetItem<BuildSetting>(GeneratedBuildData.instance.build);
    				
    				if(_build == null)
    				{
    					GeneratedPlugin.DebugLogError("can't find build! " + GeneratedBuildData.instance.build);
    				}
    			}
    			
    			// A default BuildSetting means callers such as LoginTwitter always get a non-null
    			// object.
    			if(_build == null)
    			{
    				_build = new BuildSetting();
    				_build.displayName = "Unknown";

                    GeneratedPlugin.DebugLogWarning("no build set - creating a temp build\n");
    			}
    		}
    		
    		return _build;
    	}
    }
	
	public static SynchedBuildData synchedBuild = null;
	
    internal static MasterObject instance
    {
        get { return Singleton<MasterObject>.instance; }
    }
	
	public static bool initialized = false;
	
	void Start()
	{
		// Only the singleton instance survives; extra copies in later scenes remove themselves.
		if(instance != this)
		{
			Destroy ( gameObject );
			return;
		}
		
		StartCoroutine(Initialize());
	}

	protected virtual IEnumerator Initialize()
	{
		Application.targetFrameRate = frameRate;
		
		DontDestroyOnLoad(this);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		if( AnalyticsManager.instance == null )
		{
			gameObject.AddComponent(typeof(AnalyticsManager));
		}
		
		if( JsonManager.instance == null )
		{
			gameObject.AddComponent(typeof(JsonManager));
		}

        // Build and synched build data come from JSON, so nothing below may run before loading
        // ends.
        while ( JsonManager.doneLoading == false )
        {
            yield return 0;
        }

		InitBuildSynched();
		
        if(DialogManager.instance != null)
        {
            DialogManager.instance.Init();
        }

		//send errors to analytics if we're not a debug build
		if(GeneratedBuildData.instance.type != BuildMode.debug)
		{
			Application.RegisterLogCallback(Analytics.HandleLog );
		}
		
		SaveDataInterface.Initialize(gameObject, false);

		//login process
        if(LoginMasterObject.instance != null )
        {
            LoginMasterObject.instance.Init();
		
		    // Waits for the whole login chain, whether it ends logged in or as a guest.
		    while(!LoginMasterObject.instance.loginInitialized)
		    {
			    yield return 0;
		    }
		
		    if(SimpleBundleManager.instance != null && SimpleBundleManager.instance.HasDownloadedAllBundles() == false)
		    {
		        // The loading bar would hide a download-error dialog already waiting for the player.
		        if(!DialogManager.instance.DialogActive())
		            LoginMasterObject.instance.DoStatusDialog( Util.GetLocalizedString( StaticTextAsset.UpdatingAssets ), true );
		        // Progress is pushed every frame until every bundle has downloaded.
		        while(SimpleBundleManager.instance.HasDownloadedAllBundles() == false)
		        {
		            float loadProgress = SimpleBundleManager.instance.GetTotalDownloadProgress();
		            LoginMasterObject.instance.UpdateLoadingBar(loadProgress);
		            yield return 0;
		        }

                LoginMasterObject.instance.CloseDialog();
            }
        }
		
		SystemIdentifier.instance.LogSystemInfo();

        SystemIdentifier.instance.SetupShaderLOD();
		
		if(PrefabSpawner.instance != null)
		{
			PrefabSpawner.instance.Spawn();
		}
		
        if(DebugMenu.instance != null)
        {
		    DebugMenu.instance.Init();
        }

		initialized = true;
	}
	
	void InitBuildSynched()
	{
		// An id of 0 means none is configured; an id missing from JSON is logged, and both cases
		// fall back to an empty SynchedBuildData.
		if(build.synchedBuild != 0)
		{
			synchedBuild = JsonManager.GetItem<SynchedBuildData>(build.synchedBuild);
			
			if(synchedBuild == null)
			{
				GeneratedPlugin.DebugLogError("can't find synched build! " + build.synchedBuild);
			}
		}
		
		if(synchedBuild == null)
		{
			GeneratedPlugin.DebugLogWarning("no synched build set");
			synchedBuild = new SynchedBuildData();
			return;
		}
	}
}
