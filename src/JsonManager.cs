using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class JsonManager : MonoBehaviour
{
    public static Dictionary<string, object> JsonData = new Dictionary<string, object>();
    public static Dictionary<System.Type, Dictionary<int, ManagedEntry>> ManagedEntriesDictionary =
        new Dictionary<System.Type, Dictionary<int, ManagedEntry>>();

    internal static bool isLoadedSynched = false;
    internal static bool isLoadedNonSynched = false;
    public static bool doneLoading = false;
    public JsonFolder NonSyncData;

    void Start()
    {
        instance.ReadNonSyncedJsonFiles();
        DontDestroyOnLoad(this);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        instance.LoadJsonAssets();
    }

    internal static JsonManager instance
    {
        get
        {
            return Singleton<JsonManager>.instance;
        }
    }

    public static string GetRemoteSyncBundleName(int version, string unityVersion)
    {
        string platform =
#if UNITY_IPHONE
            "IOS";
#elif UNITY_ANDROID
			"Android";
#else
			"AndroidKindleFire";
#endif


        string finalBundleName = "remotesync_" + unityVersion + "_" + platform + version.ToString("000") + ".assetbundle";
        return finalBundleName;
    }

    public static object GetJsonData(System.Type type)
    {
        foreach (object o in JsonData.Values)
        {
            if (o.GetType() == type)
                return o;
        }

        return null;
    }

    public static T GetItem<T>(int id)
        where T : ManagedEntry
    {
        if (id == 0)
            return null;
        Dictionary<int, ManagedEntry> entries;
        ManagedEntry e = null;
        if (ManagedEntriesDictionary.TryGetValue(typeof(T), out entries))
            entries.TryGetValue(id, out e);
        return (T)((object)e);
    }

    public virtual void LoadJsonAssets()
    {
        StartCoroutine(LoadJsonAssetsCoroutine());
    }

    public virtual IEnumerator LoadJsonAssetsCoroutine()
    {
        string bundleName = GetRemoteSyncBundleName(GeneratedRemoteVersion.version, GeneratedRemoteVersion.unityVersion);
        AssetBundle bundleToLoad = null;

        // load up the streaming assets version if that is our preferred version
        if (bundleToLoad == null)
        {
            string localBundleName = Util.GetStreamingAssetsName(bundleName);
            GeneratedPlugin.DebugLog("loading default bundle: " + localBundleName);
            WWW defaultBundle = new WWW(localBundleName);
            yield return defaultBundle;

            if (!string.IsNullOrEmpty(defaultBundle.error))
            {
                GeneratedPlugin.DebugLogError("streamed assets remote sync bundle error " + defaultBundle.error);
            }
            else
            {
                bundleToLoad = defaultBundle.assetBundle;
                if (bundleToLoad == null)
                {
                    // doesn't necessarily mean everything is broked, we could be loading nonsync data later
                    GeneratedPlugin.DebugLogError("streamed assets bundle in null!");
                }
            }
        }

        LoadSyncedAssetsFromBundle(bundleToLoad);
        doneLoading = true;
    }

    protected virtual bool LoadSyncedAssetsFromBundle(AssetBundle bundle)
    {
        if (bundle == null)
            return false;

        Object[] assets = bundle.LoadAll();
        if (assets == null)
            return false;

        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i] == null)
            {
                GeneratedPlugin.DebugLogError("Null asset at index " + i);
                continue;
            }
            PutJsonAssetInDictionary(assets[i]);
        }

        Object remoteSyncVersionObject = bundle.mainAsset;
        if (remoteSyncVersionObject == null)
            GeneratedPlugin.DebugLogError("bundle.mainAsset is null");
        else
            RemoteSyncVersion.instance = (RemoteSyncVersion)(object)remoteSyncVersionObject;

        if (RemoteSyncVersion.instance == null)
            GeneratedPlugin.DebugLogError("Expection RemoteSyncVersion.instance to be set");
        else
        GeneratedPlugin.DebugLog("RemoteSyncVersion cl " + RemoteSyncVersion.instance.svnRevision + " " +
            System.DateTime.FromOADate(RemoteSyncVersion.instance.oaDate).ToLongDateString());
        isLoadedSynched = true;
        return true;
    }

    static void PutJsonAssetInDictionary(UnityEngine.Object asset)
    {
        if (asset.GetType() == typeof(JsonFolder))
            return;

        System.Type dataObjectType = asset.GetType();
        // NOTE: my wrapper data cll has only one data field now, so this should always be valid
        System.Reflection.FieldInfo dataField = dataObjectType.GetField("data");
        if (dataField == null)
        {
            // no problem, we'll just ignore this asset
            return;
        }

        object dataInObj = dataField.GetValue(asset);
        System.Reflection.FieldInfo pathField = dataObjectType.GetField("path");

        string path = ((string)pathField.GetValue(asset)).ToLower();
        JsonData[path] = dataInObj;

        System.Type typeOfEntries = dataInObj.GetType();
        System.Reflection.FieldInfo entriesField = typeOfEntries.GetField("entries");
        if (entriesField != null)
        {
            if (entriesField.FieldType.BaseType == typeof(System.Array))
            {
                // populate memory for dict later
                Type managedEntriesType = entriesField.FieldType.GetElementType();
                if (managedEntriesType.IsSubclassOf(typeof(ManagedEntry)))
                {
                    System.Array entriesList = (System.Array)entriesField.GetValue(dataInObj);
                    if (entriesList == null)
                    {
                        Debug.LogError("failed to get entries array for type " + typeOfEntries);
                    }
                    else
                    {
                        for (int i = 0; i < entriesList.Length; i++)
                        {
                            ManagedEntry entry = (ManagedEntry)entriesList.GetValue(i);
                            bool isValidId = IsValidId(entry.id);
                            bool isIdInUse = IsIdInUse(entry.id);
                            // generate new ID if this did not have one, or if it collides with someone else
                            if (!isValidId || isIdInUse)
                            {
                                GeneratedPlugin.DebugLogError("Bad ID found (" + entry.id + " " + (!isValidId ? "invalid id" : "id in use") + ") " +
                                    "when loading element "
                                    + i + " from path \"" + path + "\", generating new id...");
                                entry.id = GetNewId();
                            }
                            CatalogEntry(managedEntriesType, entry);
                        }
                    }
                }
            }
            else
            {
                GeneratedPlugin.DebugLogError("expecting entries to be an array");
            }
        }
    }

    public static void CatalogEntry(Type type, ManagedEntry e)
    {
        Type iterateType;
        for (iterateType = type; iterateType.IsSubclassOf(typeof(ManagedEntry)) ||
            iterateType == typeof(ManagedEntry);
             iterateType = iterateType.BaseType)
        {
            if (!ManagedEntriesDictionary.ContainsKey(iterateType))
            {
                ManagedEntriesDictionary[iterateType] = new Dictionary<int, ManagedEntry>();
            }
            ManagedEntriesDictionary[iterateType][e.id] = e;
        }
    }

    #region util

    public virtual void ReadNonSyncedJsonFiles()
    {
        // check the non-sync directory first, only do this once.
        if (!isLoadedNonSynched && NonSyncData != null)
        {
            foreach (UnityEngine.Object asset in NonSyncData.dataList)
            {
                PutJsonAssetInDictionary(asset);
            }
        }
        isLoadedNonSynched = true;
    }

    public static bool IsValidId(int id)
    {
        // constants
        if (id < 1)
        {
            return false;
        }

        return true;
    }

    public static bool IsIdInUse(int id)
    {
        if (id < 1)
        {
            return true;
        }

        if (ManagedEntriesDictionary.ContainsKey(typeof(ManagedEntry)) &&
            ManagedEntriesDictionary[typeof(ManagedEntry)].ContainsKey(id))
        {
            return true;
        }

        return false;
    }

    public static int GetNewId()
    {
        System.Random random = new System.Random();
        while (true)
        {
            int number = random.Next();
            if (IsValidId(number) == false)
                continue;

            if (IsIdInUse(number) == true)
                continue;

            return number;
        }
    }

    static void ReadJsonFile(string path)
    {
        string[] split = path.Split(new string[] { "/resources/" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (split.Length != 2)
        {
            GeneratedPlugin.DebugLogError("improperly formatted path " + path);
        }

        UnityEngine.Object jsonAsset = Resources.Load(split[1]);

        if(jsonAsset == null)
        {
            GeneratedPlugin.DebugLogError("unable to laod asset " + path + " with relative path " + split[1]);
        }

        PutJsonAssetInDictionary(jsonAsset);
    }
    #endregion
}
