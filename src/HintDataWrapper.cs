/*
 * ScriptableObject asset that pairs a path string with a HintData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class HintDataWrapper : ScriptableObject
{
    public string path;
	public HintData data;
}
