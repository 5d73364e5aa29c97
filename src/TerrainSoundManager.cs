/*
 * A singleton that returns the terrain sound set for a terrain type by using the enum's integer
 * value as an index into allTerrainSounds.
 */
using UnityEngine;

class TerrainSoundManager : MonoBehaviour {
	//---------------- PUBLIC --------------------------------
	public TerrainSounds[] allTerrainSounds;
	
	//---------------- SINGLETON ACCESSOR --------------------
	public static TerrainSoundManager instance
	{
		get { return Singleton<TerrainSoundManager>.instance; }
	}
	
	//---------------- PUBLIC -------------------------------
	public TerrainSounds GetTerrainSounds(TerrainType terrain_type)
	{
		return allTerrainSounds[(int)terrain_type];
	}
}
