/*
 * Classifies world points on a terrain as powder, rock or the oob type by bilinearly sampling two
 * splat layers. GetTerrainAlphas flattens alphamap layers 0 and 2 into arrays indexed x * height +
 * y. GetTerrainType reads the copy held by TerrainManager.instance rather than the live terrain,
 * so that copy must match the terrain's alphamap size. OnDrawGizmos draws a 10 by 10 grid of
 * coloured lines, and Update logs the type under the mouse in the editor.
 */
using System;
using UnityEngine;

public class GetTerrainAlpha : MonoBehaviour {

	[Serializable]
	public class TerrainAlphas{
		public float[] rock;
		public float[] oob;
	}

	private void OnDrawGizmos() {
		Vector3 ppos = Terrain.activeTerrain.GetPosition();
		
		// Dividing by 9 puts i = 0 and i = 9 on opposite terrain edges, so the grid spans the full
		// size.
		for(int i=0; i<10; i++) {
			for(int j=0; j<10; j++) {
				Vector3 p = ppos + Terrain.activeTerrain.terrainData.size.x*Vector3.right*i/9.0f + Terrain.activeTerrain.terrainData.size.z*Vector3.forward*j/9.0f;
				
				TerrainType type = GetTerrainType(Terrain.activeTerrain, p.x, p.z);
				// Magenta marks any type the switch does not list.
				Color c = Color.magenta;
				switch (type) {
					case TerrainType.Powder: c = Color.white; break;
					case TerrainType.Rock: c = Color.black; break;
					case TerrainType.FuckYou: c = Color.red; break;
				}
				Gizmos.color = c;
				Gizmos.DrawLine(p, p + Vector3.up * 100);
			}
		}
	}

	private void Update() {

		if (!Application.isEditor)
		{
			return;
		}

		if (!Camera.main)
		{
			return;
		}

		var target = Camera.main.ScreenPointToRay(Input.mousePosition);

		RaycastHit hit;

		if (Physics.Raycast(target, out hit))
		{
			GameObject obj = hit.transform.gameObject;

			Terrain terrain = (Terrain)obj.GetComponent(typeof(Terrain));

			if (terrain != null)
			{
				GeneratedPlugin.DebugLog(GetTerrainType(terrain, hit.point.x, hit.point.z));
			}
		}
    }

    static float Bilinear(int x1, int x2, float xt, int y1, int y2, float yt, float[] fArray, int height)
    {
        // http://en.wikipedia.org/wiki/Bilinear_interpolation
        float result = 0.0f;

        // Same column-major layout that GetTerrainAlphas writes: column x, row y.
        int idx11 = (x1 * height) + y1;
        int idx21 = (x2 * height) + y1;
        int idx12 = (x1 * height) + y2;
        int idx22 = (x2 * height) + y2;
        float f11 = fArray[idx11];
        float f21 = fArray[idx21];
        float f12 = fArray[idx12];
        float f22 = fArray[idx22];

        // The four weights sum to 1; with xt 0.25 and yt 0 the result is 0.75 of f11 plus 0.25 of
        // f21.
        result += ((1.0f - xt) * (1.0f - yt) * f11);
        result += ((xt) * (1.0f - yt) * f21);
        result += ((1.0f - xt) * (yt) * f12);
        result += ((xt) * (yt) * f22);

        return result;
    }

	public static TerrainType GetTerrainType(Terrain terrain, float worldX, float worldY)
	{
		TerrainData terrainData = terrain.terrainData;
		var terrainPos = new Vector3(worldX, 0, worldY);
		// Converts to terrain-local space; only x and z are used afterward, so the y of 0 does not
		// matter.
		Vector3 terrainLoc = terrain.transform.InverseTransformPoint(terrainPos);
		// Alphamap cells per world unit along each axis.
		Vector2 mapRatio = new Vector2(terrainData.alphamapWidth / terrainData.size.x, terrainData.alphamapHeight / terrainData.size.z);
		Vector2 mapPos = new Vector2(terrainLoc.x * mapRatio.x, terrainLoc.z * mapRatio.y);
		// Points off the terrain clamp to the edge cells instead of indexing out of range.
		float fx = Mathf.Clamp(mapPos.x, 0, terrainData.alphamapWidth - 1);
		float fz = Mathf.Clamp(mapPos.y, 0, terrainData.alphamapHeight - 1);
		int x1 = (int)fx;
		// At the last column x2 stays equal to x1 and xfrac is 0. Example: fx 3.4 gives x1 3, x2
		// 4, xfrac 0.4.
		int x2 = Mathf.Min(terrainData.alphamapWidth - 1, x1 + 1);
		var xfrac = fx - x1;
		int y1 = (int)fz;
		int y2 = Mathf.Min(terrainData.alphamapHeight - 1, y1 + 1);
		var yfrac = fz - y1;

		TerrainAlphas ta = TerrainManager.instance.terrainAlphas;

		float oob = Bilinear(x1, x2, xfrac, y1, y2, yfrac, ta.oob, terrainData.alphamapHeight);
		// Oob is tested first, so it wins when both layers exceed 0.5.
		if (oob > 0.5f)
		{
			return TerrainType.FuckYou;
		}

		float rock = Bilinear(x1, x2, xfrac, y1, y2, yfrac, ta.rock, terrainData.alphamapHeight);

		if (rock > 0.5f)
		{
			return TerrainType.Rock;
		}
		return TerrainType.Powder;
	}

	public static TerrainAlphas GetTerrainAlphas()
    {
		TerrainAlphas ta = new TerrainAlphas();

		TerrainData terrainData = Terrain.activeTerrain.terrainData;
		ta.rock = new float[terrainData.alphamapWidth * terrainData.alphamapHeight];
		ta.oob = new float[terrainData.alphamapWidth * terrainData.alphamapHeight];
		// GetAlphamaps returns [y, x, layer], hence temp[k, j, i] with k as the row.
		float[,,] temp = terrainData.GetAlphamaps(0, 0, terrainData.alphamapWidth, terrainData.alphamapHeight);

        for (int j = 0; j < terrainData.alphamapWidth; j++)
		{
			for (int k = 0; k < terrainData.alphamapHeight; k++)
			{
				// Only layers 0 and 2 are kept; any other layer is read past and ignored.
				for (int i = 0; i < terrainData.alphamapLayers; i++)
				{
					if (i == 0) // rock
					{
						ta.rock[j * terrainData.alphamapHeight + k] = temp[k, j, i];
					}
					else if (i == 2) // oob
					{
						ta.oob[j * terrainData.alphamapHeight + k] = temp[k, j, i];
					}
				}
			}
		}
		return ta;
	}
}
