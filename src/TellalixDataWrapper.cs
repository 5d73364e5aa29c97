/*
 * ScriptableObject asset that pairs a path string with a TellalixData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class TellalixDataWrapper : ScriptableObject
{
    public string path;
	public TellalixData data;
}
