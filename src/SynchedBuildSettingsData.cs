/*
 * URL settings held as managed entries; JsonManager catalogues each one by id under both
 * SynchedBuildData and ManagedEntry.
 */
using UnityEngine;

[System.Serializable]
public class SynchedBuildData : ManagedEntry
{
    public string twitterURL;

    public string facebookURL;

    public string appleReviewURL;

    public string moreGamesURL;

    public string giftURL;

    public string socialLinkURL_apple;

    public string socialLinkURL_android;
}

[System.Serializable]
public class SynchedBuildSettingsData
{
    public SynchedBuildData[] entries;
}
