/*
 * ScriptableObject asset that pairs a path string with PurchasableCountEntryData.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchasableCountEntryDataWrapper : ScriptableObject
{
    public string path;
	public PurchasableCountEntryData data;
}
