/*
 * ScriptableObject that pairs a path with TutorialData, which holds the tutorial entries.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialDataWrapper : ScriptableObject
{
    public string path;
	public TutorialData data;
}
