/*
 * ScriptableObject asset that pairs a path string with GoalHitXYObjectsData.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalHitXYObjectsDataWrapper : ScriptableObject
{
    public string path;
	public GoalHitXYObjectsData data;
}
