/*
 * ScriptableObject asset that pairs a path string with ProgressionListData.
 */
using System;
using UnityEngine;

[Serializable]
public class ProgressionListDataWrapper : ScriptableObject
{
    public string path;
	public ProgressionListData data;
}
