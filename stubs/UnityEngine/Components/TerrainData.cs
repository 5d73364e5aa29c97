// Stands in for UnityEngine.TerrainData: a real height field and splat (alpha) maps in memory.
using System;

namespace UnityEngine
{
	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];
		float[,,] alphamaps = new float[16, 16, 0];

		public Vector3 size { get; set; } = new Vector3(2000f, 600f, 2000f);
		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }
		// Resets the heights to a flat res x res grid.
		public int heightmapResolution { get { return heightmapWidth; } set { heights = new float[value, value]; } }
		public int alphamapWidth { get { return alphamaps.GetLength(1); } }
		public int alphamapHeight { get { return alphamaps.GetLength(0); } }
		public int alphamapLayers { get { return alphamaps.GetLength(2); } }
		public int alphamapResolution { get { return alphamapWidth; } set { alphamaps = new float[value, value, alphamapLayers]; } }

		// Normalized heights [y, x] (0..1 of size.y).
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] r = new float[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					r[y, x] = heights[yBase + y, xBase + x];
			return r;
		}

		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			for (int y = 0; y < values.GetLength(0); y++)
				for (int x = 0; x < values.GetLength(1); x++)
					heights[yBase + y, xBase + x] = values[y, x];
		}

		// Height in world units at a heightmap sample.
		public float GetHeight(int x, int y)
		{
			return heights[Math.Clamp(y, 0, heightmapHeight - 1), Math.Clamp(x, 0, heightmapWidth - 1)] * size.y;
		}

		// Bilinear height in world units at normalized coordinates (0..1 across the terrain).
		public float GetInterpolatedHeight(float x, float y)
		{
			float fx = Math.Clamp(x, 0f, 1f) * (heightmapWidth - 1), fy = Math.Clamp(y, 0f, 1f) * (heightmapHeight - 1);
			int x0 = (int)fx, y0 = (int)fy;
			float tx = fx - x0, ty = fy - y0;
			float a = GetHeight(x0, y0) + (GetHeight(x0 + 1, y0) - GetHeight(x0, y0)) * tx;
			float b = GetHeight(x0, y0 + 1) + (GetHeight(x0 + 1, y0 + 1) - GetHeight(x0, y0 + 1)) * tx;
			return a + (b - a) * ty;
		}

		// Surface normal from the height gradient at normalized coordinates.
		public Vector3 GetInterpolatedNormal(float x, float y)
		{
			float dx = 1f / Math.Max(heightmapWidth - 1, 1), dy = 1f / Math.Max(heightmapHeight - 1, 1);
			float sx = (GetInterpolatedHeight(x + dx, y) - GetInterpolatedHeight(x - dx, y)) / (2f * dx * size.x);
			float sz = (GetInterpolatedHeight(x, y + dy) - GetInterpolatedHeight(x, y - dy)) / (2f * dy * size.z);
			return new Vector3(-sx, 1f, -sz).normalized;
		}

		// Splat weights [y, x, layer].
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			float[,,] r = new float[height, width, alphamapLayers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < alphamapLayers; l++)
						r[j, i, l] = alphamaps[y + j, x + i, l];
			return r;
		}

		// A map with another layer count replaces the whole map at that count (the stand-in has no splat prototypes).
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			if (map.GetLength(2) != alphamapLayers)
				alphamaps = new float[Math.Max(alphamapHeight, y + map.GetLength(0)), Math.Max(alphamapWidth, x + map.GetLength(1)), map.GetLength(2)];
			for (int j = 0; j < map.GetLength(0); j++)
				for (int i = 0; i < map.GetLength(1); i++)
					for (int l = 0; l < map.GetLength(2); l++)
						alphamaps[y + j, x + i, l] = map[j, i, l];
		}
	}
}
