/*
 * Holds the game's named sound clips for the scene and plays a clip as a non-positional UI sound
 * through SoundManager.
 */
using UnityEngine;

public class GameSounds : MonoBehaviour
{
	public static GameSounds instance
	{
		get
		{
			// Resolves to the single GameSounds kept by Singleton.
			return Singleton<GameSounds>.instance;
		}
	}

	public static void PlayClip(AudioClip clip)
	{
		// Unity's bool conversion skips both null and destroyed clips.
		if (clip)
		{
			// Fills SoundManager's shared data fields and then calls PlayOneShot, which plays the
			// clip with them; the fields must be set before the call.
			SoundManager.data.clip = clip;
			SoundManager.data.pos = Camera.main.transform.position;
			// Playing at the camera with a minimum distance of 499 keeps the listener well inside
			// full-volume range.
			SoundManager.data.minDistance = 499f;
			SoundManager.data.maxDistance = 500f;
			SoundManager.data.volume = 1f;
			SoundManager.data.bypassFx = true;
			SoundManager.PlayOneShot();
		}
	}

	public AudioClip barricadeSmash;

	public AudioClip jumpLanded;

	public AudioClip outOfBoundsBonk;

	public AudioClip gateCashHit;

	public AudioClip gateMultiplierHit;

	public AudioClip gateScoreHit;

	public AudioClip gamePaused;

	public AudioClip gameUnPaused;

	public AudioClip goalComplete;

	public AudioClip quickComboHit;

	public AudioClip quickComboLost;

	public AudioClip respawn;

	public AudioClip runCompleteBronze;

	public AudioClip runCompleteSilver;

	public AudioClip runCompleteGold;

	public AudioClip runStart;

	public AudioClip trickButtonPressed;

	public AudioClip trickInputConfirmed;

	public AudioClip trickNailed;
}
