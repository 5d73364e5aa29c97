using UnityEngine;

/// <summary>
/// Holds the level terrain's rock and out-of-bounds alpha maps for GetTerrainAlpha, and flashes
/// the out-of-bounds markers when the rider is pushed back.
/// </summary>
public class TerrainManager : MonoBehaviour
{
	public GetTerrainAlpha.TerrainAlphas terrainAlphas;
	public Renderer[] boundsMarkers = new Renderer[0];
	public float blinkTime = 1f;
	float blinkTimer;

	public static TerrainManager instance
	{
		get { return Singleton<TerrainManager>.instance; }
	}

	void Awake()
	{
		// Alphas baked into the level are kept; otherwise they are read from the active terrain.
		if ((terrainAlphas == null || terrainAlphas.rock == null || terrainAlphas.rock.Length == 0) && Terrain.activeTerrain != null)
			terrainAlphas = GetTerrainAlpha.GetTerrainAlphas();
	}

	public void Blink()
	{
		blinkTimer = blinkTime;
	}

	void Update()
	{
		if (blinkTimer <= 0f)
			return;
		blinkTimer -= Time.deltaTime;
		// Markers flash at 4 Hz while the timer runs and stay shown afterwards.
		bool on = blinkTimer <= 0f || Mathf.Repeat(blinkTimer, 0.25f) > 0.125f;
		foreach (Renderer r in boundsMarkers)
			if (r != null)
				r.enabled = on;
	}
}
