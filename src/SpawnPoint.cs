/*
 * Marks a place where a skater can be put back into the level, with a forward direction shown in
 * the editor and a speed given on respawn.
 */
using UnityEngine;

[AddComponentMenu("Gameplay/Spawn Point")]
public class SpawnPoint : MonoBehaviour
{
	internal float speed
	{
		get
		{
            // Start points give a speed of 0; any other point gives its stored speed.
            if (this.isStartPoint)
			{
				return 0f;
			}
			return this._speed;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawLine(base.transform.position, base.transform.position + base.transform.forward);
		Gizmos.DrawIcon(base.transform.position, "spawnpoint.png");
	}

	/// <summary>
	/// Set by SpawnPointTrigger when a skater reaches a checkpoint; cleared by its Reset.
	/// </summary>
	public static SpawnPoint activeSpawnPoint = null;

    public bool isStartPoint;
	private float _speed = 35f;
}
