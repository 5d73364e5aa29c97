/*
 * Respawns the main skater after it stays in an out-of-bounds trigger for more than two seconds.
 * Entering starts a timer; leaving cancels it; when the timer runs out, Update teleports the
 * skater to the level's respawn point and plays the respawn sound.
 */
using UnityEngine;

public class TeleportToSpawnPoint : MonoBehaviour
{
	private bool hasEntered;

	private Skater skater;

	private float timer;

	/// <summary>
	/// Static, so while one out-of-bounds volume is counting down, entries into every other volume
	/// are ignored.
	/// </summary>
	private static bool isOutOfBounds = false;

	private void OnTriggerEnter(Collider other)
	{
		if (TeleportToSpawnPoint.isOutOfBounds || this.hasEntered)
		{
			return;
		}
		GameObject otherRoot = other.transform.root.gameObject;
		// GameManager.skater must be set when this trigger fires.
		GameObject skaterObject = GameManager.skater.gameObject;
        if (otherRoot == skaterObject)
		{
			TeleportToSpawnPoint.isOutOfBounds = true;
			this.hasEntered = true;
			this.skater = GameManager.skater;
			GeneratedPlugin.DebugLog("todo: snow splatter fx on");
			this.timer = 0f;
		}
	}

	private void OnTriggerExit()
	{
		if (this.hasEntered)
		{
			// Only the volume that set the shared flag clears it.
			TeleportToSpawnPoint.isOutOfBounds = false;
		}
		this.hasEntered = false;
		this.skater = null;
	}

	public void Update()
	{
		if (!this.hasEntered)
		{
			return;
		}
		this.timer += Time.deltaTime;
		// The skater has to stay inside for over 2 seconds of game time.
		if (this.timer <= 2f)
		{
			return;
		}
		if (this.skater != null)
        {
            Transform pt = GameManager.activeLevel.GetRespawnPoint();
            this.skater.Teleport(pt);
            // No sound plays when the skater is in the start-run state, or when either sound
            // component is missing.
            if (this.skater.lState != Skater.Loco.StartRun && SoundManager.instance != null && GameSounds.instance != null)
            {
                SoundManager.PlayOneShot(GameSounds.instance.respawn);
            }
			GeneratedPlugin.DebugLog("todo: snow splatter fx off");
		}
		// Clearing the state stops the volume from firing again until the skater re-enters.
		this.hasEntered = false;
		this.timer = 0f;
		TeleportToSpawnPoint.isOutOfBounds = false;
	}
}
