using UnityEngine;

/// <summary>
/// A named group of animation clips that a rider's Animation component is given at spawn.
/// </summary>
[System.Serializable]
public class AnimationSet
{
	public string name;
	public AnimationClip[] clips;
}
