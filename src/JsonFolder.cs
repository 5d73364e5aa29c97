/*
 * Holds folder references and the asset-list type for the Json folders. RemoteSyncFolderRef
 * converts implicitly to and from its path string, and JsonFolder accepts only ScriptableObjects
 * that are not themselves JsonFolders.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class RemoteSyncFolderRef
{
    public string path = string.Empty;
    public string guidString = string.Empty;

    public RemoteSyncFolderRef()
    {
        
    }

    public RemoteSyncFolderRef(string pathIn)
    {
        this.path = pathIn;
    }

    public static implicit operator string(RemoteSyncFolderRef rsfr)
    {
        return rsfr.path;
    }

    public static implicit operator RemoteSyncFolderRef(string path)
    {
        return new RemoteSyncFolderRef(path);
    }
}

public class JsonFolder : FolderReferencer
{
    public const string JSON_ROOT_FOLDER = "Assets/Json";

    public const string REMOTE_SYNC_FOLDER = "Assets/Json/RemoteSync";

    public const string NON_SYNC_FOLDER = "Assets/Json/NonSync";

    public override bool ObjectShouldBeAdded(Object o)
    {
        if (o == null)
            return false;

        if (o.GetType() == typeof(JsonFolder) || o.GetType().IsSubclassOf(typeof(JsonFolder)))
            return false;

        // The equality test is needed because IsSubclassOf is false for a type compared with
        // itself, so a plain ScriptableObject would otherwise be rejected.
        if (o.GetType() == typeof(ScriptableObject) || o.GetType().IsSubclassOf(typeof(ScriptableObject)))
            return true;

        return false;
    }
}
