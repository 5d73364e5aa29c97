/*
 * When a level is entered without the game and GUI managers present, this spawner instantiates
 * them from Resources. It then enables the listed objects, runs the base spawn coroutine, and
 * passes spline paths, spawn points and the scene's terrain manager to the active level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomProgressionSpawner : ProgressionSpawner
{
	public SpawnPoint startSpawnPoint;
	public SpawnPoint startSpawnPointAlt;
	public List< GameObject > enableTheseOnStart = new List< GameObject >();
	public List< SnowSpline > splinePaths = new List< SnowSpline >();

	protected override IEnumerator SpawnProgression()
	{
		bool debugEditor = false;
		if (GameManager.instance == null) 
		{
			Instantiate(Resources.Load("Prefabs/Game Manager"));
			GameManager.instance.DebugAlreadyLoadedIntoLevel();
			debugEditor = true;
		}
		
		if (GUIManager.instance == null) 
		{
			Instantiate(Resources.Load("Prefabs/GUI Manager"));
			GUIManager.instance.LoadInGameUI();
		}

		// Null slots in the list are skipped.
		for ( int i = 0; i < enableTheseOnStart.Count; ++i )
		{
			if ( enableTheseOnStart[i] != null )
			{
				enableTheseOnStart[i].SetActiveRecursively( true );
			}
		}

		// Waits for the base spawn to finish before writing to GameManager.activeLevel.
		yield return StartCoroutine( BaseSpawnProgression() );

		GameManager.activeLevel.splinePaths = splinePaths;
		GameManager.activeLevel.startSpawnPoint = startSpawnPoint;
		GameManager.activeLevel.startSpawnPointAlt = startSpawnPointAlt;

		// Takes the first TerrainManager found in the scene, or null if there is none.
		GameManager.activeLevel.terrainManager = (TerrainManager)FindObjectOfType( typeof(TerrainManager) );
	}
	
	void OnApplicationQuit()
	{
		Pool.DestroyAllPools();
	}
}
