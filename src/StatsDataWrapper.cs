/*
 * ScriptableObject asset that pairs a path string with a StatsData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class StatsDataWrapper : ScriptableObject
{
    public string path;
	public StatsData data;
}
