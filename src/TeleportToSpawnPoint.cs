using UnityEngine;

// Token: 0x02000291 RID: 657
public class TeleportToSpawnPoint : MonoBehaviour
{
	private bool hasEntered;

	private Skater skater;

	private float timer;

	// Token: 0x0400111C RID: 4380
	private static bool isOutOfBounds = false;

	// Token: 0x06001504 RID: 5380 RVA: 0x0006D400 File Offset: 0x0006B600
	private void OnTriggerEnter(Collider other)
	{
		if (TeleportToSpawnPoint.isOutOfBounds || this.hasEntered)
		{
			return;
		}
		GameObject otherRoot = other.transform.root.gameObject;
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

	// Token: 0x06001505 RID: 5381 RVA: 0x0006D605 File Offset: 0x0006B805
	private void OnTriggerExit()
	{
		if (this.hasEntered)
		{
			TeleportToSpawnPoint.isOutOfBounds = false;
		}
		this.hasEntered = false;
		this.skater = null;
	}

	// Token: 0x06001506 RID: 5382 RVA: 0x0006D615 File Offset: 0x0006B815
	public void Update()
	{
		if (!this.hasEntered)
		{
			return;
		}
		this.timer += Time.deltaTime;
		if (this.timer <= 2f)
		{
			return;
		}
		if (this.skater != null)
        {
            Transform pt = GameManager.activeLevel.GetRespawnPoint();
            this.skater.Teleport(pt);
            if (this.skater.lState != Skater.Loco.StartRun && SoundManager.instance != null && GameSounds.instance != null)
            {
                SoundManager.PlayOneShot(GameSounds.instance.respawn);
            }
			GeneratedPlugin.DebugLog("todo: snow splatter fx off");
		}
		this.hasEntered = false;
		this.timer = 0f;
		TeleportToSpawnPoint.isOutOfBounds = false;
	}
}
