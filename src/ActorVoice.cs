/*
 * Holds Inspector-assigned voice clips, in default and female sets, plus a pitch; other components
 * read these fields.
 */
using UnityEngine;

[AddComponentMenu("Audio/Actor Voice")]
public class ActorVoice : MonoBehaviour 
{
	public AudioClip [] effort;
	public AudioClip [] painLight;
	public AudioClip [] painHeavy;
	public AudioClip [] tired;
	
	public AudioClip [] effortFemale;
	public AudioClip [] painLightFemale;
	public AudioClip [] painHeavyFemale;
	public AudioClip [] tiredFemale;

	public float voicePitch = 1.0f;
}
