/*
 * ScriptableObject asset that pairs a path string with GoalGetXPointsData.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalGetXPointsDataWrapper : ScriptableObject
{
    public string path;
	public GoalGetXPointsData data;
}
