using UnityEngine;
using System.Collections;

/// <summary>
/// A level scene's setup: runs SpawnProgression when the scene starts, and again on Reset for a restart, and sets
/// finishedSpawning when it is done; GameManager waits for that before the run begins.
/// </summary>
public class ProgressionSpawner : MonoBehaviour
{
	internal bool finishedSpawning = false;
	
	public static ProgressionSpawner instance
	{
		get { return Singleton<ProgressionSpawner>.instance; }
	}
	
	void Start()
	{
		StartCoroutine(RunSpawn());
	}
	
	public void Reset()
	{
		StopAllCoroutines();
		StartCoroutine(RunSpawn());
	}
	
	private IEnumerator RunSpawn()
	{
		finishedSpawning = false;
		yield return StartCoroutine(SpawnProgression());
		finishedSpawning = true;
	}
	
	protected virtual IEnumerator SpawnProgression()
	{
		return BaseSpawnProgression();
	}
	
	/// <summary>
	/// The active level is the one whose scene is loaded (the same entry on the menu path; found here when the level
	/// scene was opened directly); the scene's objects get a frame to start.
	/// </summary>
	protected IEnumerator BaseSpawnProgression()
	{
		if (ProgressionManager.instance != null)
		{
			ProgressionEntry loadedLevel = ProgressionManager.instance.GetLoadedDebugLevel();
			if (loadedLevel != null)
			{
				GameManager.activeLevel = loadedLevel;
			}
		}
		yield return 0;
	}
}
