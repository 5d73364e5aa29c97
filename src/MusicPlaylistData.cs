/*
 * Defines playlists as managed entries, each holding clips with loop and bundle flags and an asset
 * reference restricted to AudioClip.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MusicPlaylistClip
{
    public bool loop = false;
    public bool bundle = false;

    [RequireType(typeof(AudioClip))]
    public AssetManagerRef audioClip;
}

[System.Serializable]
public class MusicPlaylistEntry : ManagedEntry
{
    public bool isDefault = false;
    public bool shuffle = false;
    public MusicPlaylistClip[] audioClips;

    /// <summary>
    /// This field is internal, so Unity's serializer skips it.
    /// </summary>
    internal List<MusicPlaylistClip> unplayedClips = new List<MusicPlaylistClip>();
}

[System.Serializable]
public class MusicPlaylistData
{
    public MusicPlaylistEntry[] entries;
}
