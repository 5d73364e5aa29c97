using UnityEngine;

// One sound request for SoundManager.PlayOneShot; a fresh one (these defaults) follows each play.
public class SoundData
{
	public AudioClip clip;
	public Vector3 pos;
	// The sound follows this transform while it plays.
	public Transform master;
	public float volume = 1f;
	public float pitch = 1f;
	public float minDistance = 1f;
	public float maxDistance = 500f;
	public int priority = 128;
	public bool bypassFx;
}
