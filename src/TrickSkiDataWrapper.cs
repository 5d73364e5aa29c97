/*
 * ScriptableObject asset that pairs a path string with a TrickSkiData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class TrickSkiDataWrapper : ScriptableObject
{
    public string path;
	public TrickSkiData data;
}
