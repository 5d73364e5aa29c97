/*
 * Declares the asset types that JsonManager's loading uses. FolderReferencer keeps a list of
 * referenced assets behind an overridable acceptance test, and each wrapper pairs a path string
 * with one serializable data object. JsonManager.PutJsonAssetInDictionary reads the fields named
 * path and data by reflection and stores the data in JsonData under the lower-cased path. An asset
 * whose type has no field named data is skipped there.
 */
using UnityEngine;
using System.Collections.Generic;

public class FolderReferencer : ScriptableObject
{
	/// <summary>
	/// ReadNonSyncedJsonFiles hands each element, in list order, to PutJsonAssetInDictionary.
	/// </summary>
	public List<Object> dataList = new List<Object>();

	/// <summary>
	/// The base test accepts every object, null included; JsonFolder narrows it.
	/// </summary>
	public virtual bool ObjectShouldBeAdded(Object o)
	{
		return true;
	}
}

[System.Serializable]
public class AnalyticsSettingsDataWrapper : ScriptableObject
{
    /// <summary>
    /// Case is dropped for the JsonData key, so "Items/A" and "items/a" both become "items/a", and
    /// the one loaded later replaces the earlier one.
    /// </summary>
    public string path;
    /// <summary>
    /// When this object's type has an array field named entries whose element type derives from
    /// ManagedEntry, each entry is also catalogued by id. An id below 1, or one already in use, is
    /// replaced with a new random one.
    /// </summary>
    public AnalyticsSettingsData data;
}

[System.Serializable]
public class AssetStorageDataUnlinkedWrapper : ScriptableObject
{
    public string path;
    public AssetStorageDataUnlinked data;
}

[System.Serializable]
public class AssetStorageDataWrapper : ScriptableObject
{
    public string path;
    public AssetStorageData data;
}

[System.Serializable]
public class AutobuildDataWrapper : ScriptableObject
{
    public string path;
    public AutobuildData data;
}

[System.Serializable]
public class BuildDataSettingsWrapper : ScriptableObject
{
    public string path;
    public BuildDataSettings data;
}

[System.Serializable]
public class ChallengesListDataWrapper : ScriptableObject
{
    public string path;
    public ChallengesListData data;
}

[System.Serializable]
public class EquipmentDataWrapper : ScriptableObject
{
    public string path;
    public EquipmentData data;
}

[System.Serializable]
public class EquippableItemDataWrapper : ScriptableObject
{
    public string path;
    public EquippableItemData data;
}

[System.Serializable]
public class EquippableSkinDataWrapper : ScriptableObject
{
    public string path;
    public EquippableSkinData data;
}

[System.Serializable]
public class GenericItemDataWrapper : ScriptableObject
{
    public string path;
    public GenericItemData data;
}

[System.Serializable]
public class InboxMessageDataWrapper : ScriptableObject
{
    public string path;
    public InboxMessageData data;
}

[System.Serializable]
public class InventoryDataWrapper : ScriptableObject
{
    public string path;
    public InventoryData data;
}

[System.Serializable]
public class ListDataWrapper : ScriptableObject
{
    public string path;
    public ListData data;
}

[System.Serializable]
public class ListHeadingDataWrapper : ScriptableObject
{
    public string path;
    public ListHeadingData data;
}

[System.Serializable]
public class LocalizedStringDataWrapper : ScriptableObject
{
    public string path;
    /// <summary>
    /// For this wrapper the entries are LocalizedStringEntry objects, which can later be fetched
    /// with JsonManager.GetItem&lt;LocalizedStringEntry&gt;(id).
    /// </summary>
    public LocalizedStringData data;
}

[System.Serializable]
public class MusicPlaylistDataWrapper : ScriptableObject
{
    public string path;
    public MusicPlaylistData data;
}

[System.Serializable]
public class ParseDataWrapper : ScriptableObject
{
    public string path;
    public ParseData data;
}

[System.Serializable]
public class PurchaseStringDataWrapper : ScriptableObject
{
    public string path;
    public PurchaseStringData data;
}

[System.Serializable]
public class ReviewSettingsDataWrapper : ScriptableObject
{
    public string path;
    public ReviewSettingsData data;
}

[System.Serializable]
public class SceneToBuildDataWrapper : ScriptableObject
{
    public string path;
    public SceneToBuildData data;
}

[System.Serializable]
public class SynchedBuildSettingsDataWrapper : ScriptableObject
{
    public string path;
    public SynchedBuildSettingsData data;
}
