/*
 * A version record that JsonManager reads from the bundle's main asset into the static instance.
 */
using UnityEngine;

public class RemoteSyncVersion : ScriptableObject
{
    public int svnRevision;
    public double oaDate;
    public static RemoteSyncVersion instance = null;
}
