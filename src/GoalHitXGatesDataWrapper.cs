/*
 * ScriptableObject asset that pairs a path string with GoalHitXGatesData.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalHitXGatesDataWrapper : ScriptableObject
{
    public string path;
	public GoalHitXGatesData data;
}
