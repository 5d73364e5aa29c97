/*
 * Turns trigger volumes into checkpoints. When the main skater, or the second skater if there is
 * one, enters, the linked SpawnPoint becomes the active one, this trigger switches itself off and
 * is recorded, and GameManager is told. Reset turns all recorded triggers back on and clears the
 * active point.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPointTrigger : MonoBehaviour
{
	public SpawnPoint spawnPoint;

	/// <summary>
	/// Triggers reached since the last Reset, so that Reset can turn them back on.
	/// </summary>
	private static List<SpawnPointTrigger> activeSpawnPointTriggers = new List<SpawnPointTrigger>();

	public static void Reset()
	{
		for (int i = 0; i < SpawnPointTrigger.activeSpawnPointTriggers.Count; i++)
		{
			// Triggers destroyed since being reached compare equal to null and are skipped.
			if (SpawnPointTrigger.activeSpawnPointTriggers[i] != null)
			{
				SpawnPointTrigger.activeSpawnPointTriggers[i].enabled = true;
			}
		}
		SpawnPointTrigger.activeSpawnPointTriggers.Clear();
		SpawnPoint.activeSpawnPoint = null;
	}

	private void OnTriggerEnter(Collider coll)
	{
		if (this.spawnPoint == null)
		{
			return;
		}

        if (GameManager.skater == null)
		{
			return;
        }

        // Only colliders whose root is a skater count; other objects are ignored.
        if (coll.transform.root != GameManager.skater.transform
        && ( GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform ) )
		{
			return;
		}

		SpawnPoint.activeSpawnPoint = this.spawnPoint;
		SpawnPointTrigger.activeSpawnPointTriggers.Add(this);
		// Disabling stops this trigger from firing again until Reset.
		base.enabled = false;
        GameManager.instance.SpawnPointTriggerReached();
	}
}
