using UnityEngine;

/// <summary>
/// Gives the rider's Animation component the clips of the active character's animation sets (skier or snowboarder),
/// before SkaterAnim reads the animation states.
/// </summary>
public class AnimationSetManager : MonoBehaviour
{
	public void Init()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim == null || GameManager.instance == null)
			return;
		
		foreach (AnimationSet animSet in GameManager.activeCharacter.animSets)
		{
			foreach (AnimationClip clip in animSet.clips)
			{
				if (anim[clip.name] == null)
					anim.AddClip(clip, clip.name);
			}
		}
	}
}
