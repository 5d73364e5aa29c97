/*
 * ScriptableObject asset that pairs a path string with a CharacterEntryData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterEntryDataWrapper : ScriptableObject
{
    public string path;
	public CharacterEntryData data;
}
