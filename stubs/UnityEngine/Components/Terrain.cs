// Stands in for UnityEngine.Terrain: a TerrainData placed at the transform's position; draws nothing.
namespace UnityEngine
{
	public class Terrain : MonoBehaviour
	{
		public TerrainData terrainData;
		public int lightmapIndex = -1;

		// The first enabled terrain of the scene.
		public static Terrain activeTerrain
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Terrain)))
					if (((Terrain)o).enabled)
						return (Terrain)o;
				return null;
			}
		}

		public Vector3 GetPosition() { return transform.position; }

		// Surface height at a world position, relative to the terrain's own height.
		public float SampleHeight(Vector3 worldPosition)
		{
			Vector3 p = worldPosition - transform.position, s = terrainData.size;
			return terrainData.GetInterpolatedHeight(p.x / s.x, p.z / s.z);
		}
	}
}
