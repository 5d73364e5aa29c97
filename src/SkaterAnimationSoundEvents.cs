/*
 * Minimum and maximum rolloff distances for skater animation sounds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu ("Audio/Skater Animation Events")]
public class SkaterAnimationSoundEvents : MonoBehaviour {
	internal float minSkaterRolloff = 5f;
	internal float maxSkaterRolloff = 35f;
}
