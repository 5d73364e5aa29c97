/*
 * ScriptableObject that pairs a path with TrickSnowboardData, whose OnSave clears duplicate trick
 * inputs.
 */
using System;
using UnityEngine;

[Serializable]
public class TrickSnowboardDataWrapper : ScriptableObject
{
    public string path;
	public TrickSnowboardData data;
}
