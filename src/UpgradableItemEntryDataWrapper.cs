/*
 * ScriptableObject asset that pairs a path string with UpgradableItemEntryData.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradableItemEntryDataWrapper : ScriptableObject
{
    public string path;
	public UpgradableItemEntryData data;
}
