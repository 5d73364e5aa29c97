/*
 * Serializable wrappers, one per goal kind, that each hold an array of that kind's entries so they
 * can be read from data as a list.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalGetXCombosData {
	public GoalGetXCombos[] entries;
}

[Serializable] 
public class GoalGetXPointsData {
	public GoalGetXPoints[] entries;
}

[Serializable] 
public class GoalHitXGatesData {
	public GoalHitXGates[] entries;
}

[Serializable] 
public class GoalHitXObjectsData {
	public GoalHitXObjects[] entries;
}

[Serializable] 
public class GoalHitXYObjectsData {
	public GoalHitXYObjects[] entries;
}

[Serializable] 
public class GoalNailTheTricksData {
	public GoalNailTheTricks[] entries;
}
