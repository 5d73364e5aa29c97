/*
 * ScriptableObject asset that pairs a path string with GoalGetXCombosData.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalGetXCombosDataWrapper : ScriptableObject
{
    public string path;
	public GoalGetXCombosData data;
}
