using UnityEngine;

// Token: 0x0200012B RID: 299
[AddComponentMenu("Gameplay/Spawn Point")]
public class SpawnPoint : MonoBehaviour
{
	// Token: 0x1700006C RID: 108
	// (get) Token: 0x06000C0B RID: 3083 RVA: 0x00046F48 File Offset: 0x00045148
	internal float speed
	{
		get
		{
            if (this.isStartPoint)
			{
				return 0f;
			}
			return this._speed;
		}
	}

	// Token: 0x06000C0C RID: 3084 RVA: 0x00046F7B File Offset: 0x0004517B
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawLine(base.transform.position, base.transform.position + base.transform.forward);
		Gizmos.DrawIcon(base.transform.position, "spawnpoint.png");
	}

	// Token: 0x040009D3 RID: 2515
	public static SpawnPoint activeSpawnPoint = null;

    public bool isStartPoint;
    // Token: 0x040009D0 RID: 2512
	private float _speed = 35f;
}
