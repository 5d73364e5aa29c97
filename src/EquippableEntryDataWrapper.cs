/*
 * ScriptableObject asset that pairs a path string with an EquippableEntryData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class EquippableEntryDataWrapper : ScriptableObject
{
    public string path;
	public EquippableEntryData data;
}
