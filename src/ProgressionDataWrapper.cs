/*
 * ScriptableObject asset that pairs a path string with a ProgressionData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class ProgressionDataWrapper : ScriptableObject
{
    public string path;
	public ProgressionData data;
}
