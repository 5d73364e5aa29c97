/*
 * Holds a character's Inspector-assigned sound clips and pitch; it has no logic, other components
 * read its fields.
 */
using UnityEngine;

[AddComponentMenu("Audio/Actor Sounds")]
public class ActorSounds : MonoBehaviour 
{
	public AudioClip [] grabBoard = null;
	public AudioClip [] footMovement = null;
	public AudioClip [] bodyMovement = null;
	public AudioClip [] bootSqueak = null;
	
	public AudioClip speedTurbulence;
	
	public AudioClip verticalWind;

	public float characterPitch = 1.0f;
}
