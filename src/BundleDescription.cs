using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A description of a bundle - a collection of assets that can be loaded independently and referred to by a simple object
/// </summary>
public class BundleDescription
{
    /// <summary>
    /// Name used to load the bundle - when bundle.isLevel, this is the name of the scene
    /// </summary>
    public string name; 
    public AssetBundle loadedBundle;
    public WWW streamer;
    /// <summary>
    /// Object for async loading
    /// </summary>
    public AsyncOperation asyncOperation;
    public BundleType type;

    public bool levelFromPlayer = false;

    /// <summary>
    /// cached items have been saved offline
    /// </summary>
    public bool cached = false;
    public bool unloadAfterCaching;

    /// <summary>
    /// loading indicates that the bundle is being loaded from external source
    /// </summary>
    public bool loading = false;
    /// <summary>
    /// loadLevel indicates that the item should actually be loaded after the bundle is loaded
    /// </summary> 
    public bool loadLevel = false;
    /// <summary>
    /// levelLoaded indicates that the level actually loaded or we got an exception that let us know that it was loaded previously
    /// </summary>
    public bool levelLoaded = false;
    public bool loadError = false;

    public int loadPriority;
    public bool loadAsync;
    public bool loadAdditive;

    public int hackLoadFrameCount;
    public float HackLastLoadProgress = 0;

    /// <summary>
    /// which "scene" or "subassetbundle" does it contain
    /// </summary>
    public List<string> containedAssets = null;
    public List<string> assetNames = null;

    public BundleDescription(string name)
    {
        this.name = name;
        this.containedAssets = new List<string>();
        this.assetNames = new List<string>();
        loadedBundle = null;
        type = BundleType.Assets;
        loading = false;
    }

    /// <summary>
    /// containedAssets and assetNames stay null here, so AddAsset would throw for descriptions
    /// built this way.
    /// </summary>
    public BundleDescription(string name, BundleType type)
    {
        this.name = name;
        loadedBundle = null;
        this.type = type;
        loading = false;
    }

    /// <summary>
    /// Only a path ending in lower-case ".mp3" becomes Music; every other path is treated as a
    /// Level. The asset lists stay null.
    /// </summary>
    public BundleDescription(string levelName, string levelPath)
    {
        this.name = levelName;
        loadedBundle = null;
        if (levelPath.EndsWith(".mp3"))
        {
            type = BundleType.Music;
        }
        else
        {
            type = BundleType.Level;
        }
        loading = false;
    }

    public bool isLevel
    {
        get
        {
            return type == BundleType.Level;
        }
    }

    /// <summary>
    /// Progress is 0..1; anything not finished is capped at 0.99 so that 1 always means done. An
    /// async load that reports progress 1 before isDone shows 0.99.
    /// </summary>
    public float LoadProgress
    {
        get
        {
            float f = 0.0f;
            bool done = false;
            // Bundles unloaded after being cached count as complete even though loadedBundle is
            // null.
            if (unloadAfterCaching && cached)
                return 1f;
            if (levelFromPlayer)
            {
                if (Application.CanStreamedLevelBeLoaded(name))
                {
                    if (loadAsync)
                    {
                        if (asyncOperation != null)
                        {
                            if (asyncOperation.isDone) done = true;
                            else f = asyncOperation.progress;
                        }
                    }
                    else
                        done = true;
                }
                else 
                {
                    f = Application.GetStreamProgressForLevel(name);
                }
            }
            else if (loadedBundle != null)
            {
                done = true;
            }
            else if ((streamer != null) || (asyncOperation != null))
            {
                if (streamer != null)
                    f = streamer.progress;
                // When both exist, asyncOperation overrides the streamer progress.
                if (asyncOperation != null)
                    f = asyncOperation.progress;
            }

            if (done)
                f = 1f;
            else if (f > 0.99f)
                f = 0.99f;

            return f;
        }
    }

    public string LoadPhase
    {
        get
        {
            // Checked in priority order: error first, then download state, then level state.
            if (loadError)
                return "Error";
            if (loading)
            {
                if (streamer == null)
                    return "B.Waiting";
                else 
                    return "B.Loading";
            }
            else
            {
                if (loadedBundle == null)
                {
                    return "Unloaded";
                }
                else
                {
                    // A loaded bundle that should also load its level reports level phases instead
                    // of "B.Loaded".
                    if (loadLevel)
                    {
                        if (asyncOperation == null)
                        {
                            if (levelLoaded)
                                return "L.Loaded";
                            else
                                return "L.Waiting";
                        }
                        else
                            return "L.Loading";
                    }
                    return "B.Loaded";
                }
            }
        }
    }


    public void AddAsset(string assetPath, string assetName)
    {
        containedAssets.Add(assetPath);
        assetNames.Add(assetName);
    }

    /// <summary>
    /// The extension follows the type, e.g. "intro" as Level becomes "intro.unity3d"; any other
    /// type returns the bare name.
    /// </summary>
    internal string GetFilename()
    {
        string filename = name;
        switch(type)
        {
            case BundleType.Assets:
                filename += ".assetbundle";
                break;
            case BundleType.Level:
                filename += ".unity3d";
                break;
            case BundleType.Music:
                filename += ".mp3";
                break;
        }
        return filename;
    }
}
