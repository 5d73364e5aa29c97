/*
 * Indexes Unity objects by lowercased name so other code can fetch them by string. The first read
 * of the static instance finds the scene component and calls Initialize. Initialize fills the
 * dictionary from the serialized entries, the flat object list and each named list, and the first
 * object seen for a name wins. Lookups fall back to a resource load and accept a "parent+child"
 * form for transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : UnityEngine.MonoBehaviour 
{
    public const string DATA_PATH = "assets/template/resources/assetmanager_data.json.txt";
    public const string resourceDir = "Assets/AssetManager/Resources/";

    private static AssetManager sInstance;
    public static AssetManager instance
    {
        get
        {
            // The search and Initialize run only while nothing is cached; later reads return the
            // cached component.
            if (sInstance == null)
            {
                sInstance = (AssetManager)Util.FindExpensivelyObjectOfType(typeof(AssetManager));
                sInstance.Initialize();
            }
            return sInstance;
        }
    }

    internal bool simulateWeb = true;

    public List<UnityEngine.Object> allAssets;
    public List<AssetList> assetLists;

    public Dictionary<string, UnityEngine.Object> assets;
    private bool initialized = false;
    
    public AssetStorageDataWrapper wrapper;

    public void Initialize()
    {
        // This only logs, and initialization still goes ahead when the JSON data is not ready.
        if (!JsonManager.doneLoading)
            GeneratedPlugin.DebugLogError("using Asset Manager before json data is loaded!");
            
        // Once initialized, repeat calls stop here, so wrapper entries are not appended to
        // allAssets again.
        if (assets != null && initialized)
            return;

        if(wrapper != null)
        {
            foreach (AssetStorageEntry amse in wrapper.data.entries)
            {
                // Relies on the implicit conversion from AssetStorageEntry, which yields the
                // wrapped object.
                allAssets.Add(amse);
            }
        }

        assets = new Dictionary<string, UnityEngine.Object>();

        // Keys are lowercased, so "Hero" and "hero" collide. The first one added stays and later
        // ones only log a warning, so flat-list objects win over those in assetLists.
        foreach (UnityEngine.Object o in allAssets)
        {
            if (o != null)
            {
                if (!assets.ContainsKey(o.name.ToLower()))
                    assets.Add(o.name.ToLower(), o);
                else
                {
                    GeneratedPlugin.DebugLogWarning((o.name.ToLower()) + " is in the assetmanager twice.");
                }
            }
        }

        for (int i = 0; i < assetLists.Count; i++)
        {
            List<UnityEngine.Object> myAssets = assetLists[i].objects;
            Debug.Log(assetLists[i].name + " has " + myAssets.Count + " objects");
            for (int j = 0; j < myAssets.Count; j++)
            {
                UnityEngine.Object o = myAssets[j];
                if (o != null)
                {
                    string name = o.name.ToLower();
                    if (!assets.ContainsKey(name))
                        assets.Add(name, o);
                    else
                    {
                        GeneratedPlugin.DebugLogWarning(name + " is in the assetmanager twice.");
                    }
                }
            }
        }

        initialized = true;
    }

    /// <summary>
    /// Used when the dictionary gave nothing. It loads an AssetManagerResource under the same name
    /// and unwraps its obj, taking the GameObject's transform for Transform requests. A non-null
    /// obj passes through unchanged.
    /// </summary>
    protected object GetAsset<T>(T obj, string name, Type type) where T : UnityEngine.Object
    {
        if (obj == null)
        {
            AssetManagerResource amr = (AssetManagerResource)Util.ResourcesLoad(name, typeof(AssetManagerResource));

            if (amr != null)
            {
                if (amr.obj == null)
                    Debug.LogError("amr.obj == null");
                else if (typeof(T) == typeof(UnityEngine.Transform))
                {
                    GameObject go = (amr.obj as GameObject);
                    if (go == null)
                        Debug.LogError("unable to get gameObject from transform");
                    else
                        obj = go.transform as T;
                }
                else
                    obj = amr.obj as T;
            }
        }

        return obj;
    }

    public T GetAsset<T>(AssetManagerRef amr) where T : UnityEngine.Object
    {
        return GetAsset<T>(amr.name);
    }

    public T GetAsset<T>(string name) where T : UnityEngine.Object
    {
        return GetAsset<T>(name, true);
    }

    /// <summary>
    /// Resolves in order: dictionary, resource fallback, then the "parent+child" form for
    /// Transforms. A null or empty name returns null without logging.
    /// </summary>
    public T GetAsset<T>(string name, bool isRequired) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(name)) return null;

        name = name.ToLower();

        T t = null;

        if (assets.ContainsKey(name))
        {
            // need to make sure that assets hasn't been cleaned...
            if (assets[name].GetType() == typeof(GameObject) && (typeof(T) == typeof(UnityEngine.Transform)))
            {
                // A GameObject entry becomes its Transform when T is Transform; any other type
                // mismatch makes the as-cast yield null.
                GameObject go = (GameObject)assets[name];
                t = go.transform as T;
            }
            else
                t = assets[name] as T;
        }

        t = (T)GetAsset(t, name, typeof(T));

        if (t == null && typeof(T) == typeof(UnityEngine.Transform))
        {
            // For example, "Ship+Turret" becomes "ship+turret", so the parent key is "ship" and
            // the child searched for is "turret".
            int plusIndex = name.IndexOf('+');
            if (plusIndex > -1)
            {
                string childSearch = name.Substring(plusIndex + 1);
                name = name.Substring(0, plusIndex);
                if (assets.ContainsKey(name))
                    t = (assets[name] is GameObject) ? ((GameObject)assets[name]).transform as T : assets[name] as T;
                t = (T)GetAsset(t, name, typeof(T));

                UnityEngine.Transform parent = t as UnityEngine.Transform;

                if (t != null)
                {
                    // Iterating a Transform visits only direct children, so deeper descendants are
                    // not matched; no match leaves null.
                    foreach (UnityEngine.Transform child in parent)
                    {
                        if (child.name.ToLower() == childSearch)
                        {
                            return child as T;
                        }
                    }
                    t = null;
                }
                else
                    GeneratedPlugin.DebugLog("couldn't find " + name);
            }
        }

        // When the "+" form was tried, the message shows only the parent part.
        if (t == null && isRequired)
            GeneratedPlugin.DebugLogError("couldn't find asset " + name);

        return t as T;
    }

    /// <summary>
    /// A name already present keeps its existing object, and the new one is dropped.
    /// </summary>
    internal void AddAsset(UnityEngine.Object o)
    {
        string s = o.name.ToLower();
        if (assets.ContainsKey(s))
        {
            // The warning shows unless a BundleManager exists and asks to suppress it.
            if (BundleManager.instance == null || !BundleManager.instance.ignoreDuplicateAssetWarning)
            {
                GeneratedPlugin.DebugLogWarning("loading asset: " + s + " twice.");
            }
            return;
        }
        assets.Add(o.name.ToLower(), o);
    }

    public void StoreAssets()
    {
        // Rebuilds the list from the dictionary's values, so it holds one object per name,
        // including ones from assetLists and AddAsset.
        allAssets = new List<UnityEngine.Object>();
        allAssets.AddRange(assets.Values);
    }
}

/// <summary>
/// Wrapper asset through which GetAsset's resource fallback reaches the real object.
/// </summary>
public class AssetManagerResource : UnityEngine.ScriptableObject
{
    public UnityEngine.Object obj;
}

/// <summary>
/// Pairs an object with its runtime type name; the implicit operators convert both ways.
/// </summary>
[System.Serializable]
public class AssetStorageEntry
{
    public string type;
    [SerializeField]
    internal UnityEngine.Object o;

    public string guid
    {
        get { return string.Empty; }
        set { }
    }

    public AssetStorageEntry() { }
    public AssetStorageEntry(UnityEngine.Object oIn)
    {
        o = oIn;

        // Stores the full type name, e.g. "UnityEngine.Texture2D".
        type = oIn.GetType().ToString();
    }

    public static implicit operator UnityEngine.Object(AssetStorageEntry amse)
    {
        return amse.o;
    }

    public static implicit operator AssetStorageEntry(UnityEngine.Object o)
    {
        return new AssetStorageEntry(o);
    }
}

[System.Serializable]
public class AssetStorageEntryUnlinked
{
    public string guid;
    public string type;
    internal UnityEngine.Object o;

    public AssetStorageEntryUnlinked() { }
    public AssetStorageEntryUnlinked(UnityEngine.Object oIn)
    {
        o = oIn;
    }
    public UnityEngine.Object GetObject()
    {
        return o;
    }

    /// <summary>
    /// Logs an error on every conversion but still returns the object; GetObject returns it without
    /// logging.
    /// </summary>
    public static implicit operator UnityEngine.Object(AssetStorageEntryUnlinked amse)
    {
        GeneratedPlugin.DebugLogError("AssetStorageEntryUnlinked should only be used in editor");
        return amse.o;
    }

    public static implicit operator AssetStorageEntryUnlinked(UnityEngine.Object o)
    {
        return new AssetStorageEntryUnlinked(o);
    }
}
