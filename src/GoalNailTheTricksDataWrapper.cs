/*
 * ScriptableObject asset that pairs a path string with GoalNailTheTricksData.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalNailTheTricksDataWrapper : ScriptableObject
{
    public string path;
	public GoalNailTheTricksData data;
}
