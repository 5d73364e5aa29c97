/*
 * ScriptableObject asset that pairs a path string with PurchasingSettingsData.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchasingSettingsDataWrapper : ScriptableObject
{
    public string path;
	public PurchasingSettingsData data;
}
