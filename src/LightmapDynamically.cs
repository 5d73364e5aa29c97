/*
 * Points every vertex's second UV set at one spot in the lightmap under the skater's ground, so
 * this mesh picks up that ground's baked lighting. Start takes a per-object mesh instance and
 * sizes a uv2 buffer to its vertex count. LateUpdate runs only once the mesh and Skater.instance
 * exist, then copies the ground's lightmap index and writes one shared coordinate. Terrain ground
 * derives that coordinate from the skater's position. Other renderers get it from the board.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class LightmapDynamically : MonoBehaviour {

	private MeshFilter filter;
	private MeshRenderer renderer;
	private Mesh lightmappedMesh;
	private Vector2[] uv2;

	// Use this for initialization
	void Start () {
		filter = GetComponent<MeshFilter>();
		renderer = GetComponent<MeshRenderer>();
		if(filter.sharedMesh != null)
        {
			// Reading filter.mesh gives this object its own mesh instance, so writing uv2 does not
			// change the shared asset.
			lightmappedMesh = filter.mesh;
			uv2 = new Vector2[lightmappedMesh.vertexCount];
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (lightmappedMesh != null && Skater.instance != null)
		{
			Terrain ground = null;
			if (Skater.instance.board.groundObject)
			{
				ground = (Terrain)Skater.instance.board.groundObject.GetComponent(typeof(Terrain));
			}

			if (ground)
			{
				renderer.lightmapIndex = ground.lightmapIndex;
				// Tiling 1,1 with no offset makes uv2 values act directly as lightmap coordinates.
				renderer.lightmapTilingOffset = new Vector4(1, 1, 0, 0);

				Vector3 objectPos = Skater.instance.transform.position;
				Vector3 terrainPos = ground.transform.position;
				Vector2 lightmapCoords;
				// Normalised position across the terrain; a skater 50 units past the corner of a
				// 200-wide terrain gives 0.25.
				lightmapCoords.x = (objectPos.x - terrainPos.x) / ground.terrainData.size.x;
				lightmapCoords.y = (objectPos.z - terrainPos.z) / ground.terrainData.size.z;

				for (int i = 0; i < lightmappedMesh.vertexCount; i++)
				{
					uv2[i] = lightmapCoords;
				}
				lightmappedMesh.uv2 = uv2;
			}
			else
            {
				Renderer rend = null;
				if (Skater.instance.board.groundObject != null)
				{
					rend = (Renderer)Skater.instance.board.groundObject.GetComponent(typeof(Renderer));
				}

				if(rend != null)
				{
					renderer.lightmapIndex = rend.lightmapIndex;
					renderer.lightmapTilingOffset = new Vector4(1, 1, 0, 0);

					// For non-terrain ground the board supplies the lightmap coordinate, since
					// there is no terrain size to normalise against.
					Vector2 lightmapCoords = Skater.instance.board.GetGroundLightmapCoords();

					for (int i = 0; i < lightmappedMesh.vertexCount; i++)
					{
						uv2[i] = lightmapCoords;
					}
					lightmappedMesh.uv2 = uv2;
				}
			}


			
		}

	}
}
