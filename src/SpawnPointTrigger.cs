using System.Collections.Generic;
using UnityEngine;

public class SpawnPointTrigger : MonoBehaviour
{
	// Token: 0x040009D7 RID: 2519
	public SpawnPoint spawnPoint;

	// Token: 0x040009D8 RID: 2520
	private static List<SpawnPointTrigger> activeSpawnPointTriggers = new List<SpawnPointTrigger>();

	// Token: 0x06000C0F RID: 3087 RVA: 0x00046FE0 File Offset: 0x000451E0
	public static void Reset()
	{
		for (int i = 0; i < SpawnPointTrigger.activeSpawnPointTriggers.Count; i++)
		{
			if (SpawnPointTrigger.activeSpawnPointTriggers[i] != null)
			{
				SpawnPointTrigger.activeSpawnPointTriggers[i].enabled = true;
			}
		}
		SpawnPointTrigger.activeSpawnPointTriggers.Clear();
		SpawnPoint.activeSpawnPoint = null;
	}

	// Token: 0x06000C10 RID: 3088 RVA: 0x0004703C File Offset: 0x0004523C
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

        if (coll.transform.root != GameManager.skater.transform
        && ( GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform ) )
		{
			return;
		}

		SpawnPoint.activeSpawnPoint = this.spawnPoint;
		SpawnPointTrigger.activeSpawnPointTriggers.Add(this);
		base.enabled = false;
        GameManager.instance.SpawnPointTriggerReached();
	}
}
