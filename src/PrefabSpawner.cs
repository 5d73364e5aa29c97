/*
 * Instantiates each configured prefab at the origin as a child of this object. Any prefab the
 * asset manager can't return is logged and skipped. MasterObject calls Spawn near the end of
 * startup.
 */
using UnityEngine;



public class PrefabSpawner : MonoBehaviour 
{
	[RequireType(typeof(Transform))]
	public AssetManagerRef[] prefabs;
		   
    internal static PrefabSpawner instance
    {
        get { return Singleton<PrefabSpawner>.instance; }
    }
	
	public void Spawn()
	{
		foreach(AssetManagerRef prefabname in prefabs)
		{
			Transform prefab = AssetManager.instance.GetAsset<Transform>(prefabname, false);
			
			if(prefab == null)
			{
				GeneratedPlugin.DebugLogError("Unable to spawn "+prefabname);
				continue;
			}
			
			Transform obj = (Transform) Instantiate(prefab, Vector3.zero, Quaternion.identity);
			obj.parent = this.transform;
		}
	}
}
