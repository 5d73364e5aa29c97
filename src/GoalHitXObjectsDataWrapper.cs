/*
 * ScriptableObject asset that pairs a path string with GoalHitXObjectsData.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalHitXObjectsDataWrapper : ScriptableObject
{
    public string path;
	public GoalHitXObjectsData data;
}
