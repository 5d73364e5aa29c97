/*
 * ScriptableObject asset that pairs a path string with a ChallengeData payload.
 */
using System;
using UnityEngine;

[Serializable]
public class ChallengeDataWrapper : ScriptableObject
{
    public string path;
	public ChallengeData data;
}
