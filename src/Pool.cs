using System.Collections.Generic;
using UnityEngine;

// Reuses instances of a prefab: Destroy parks an instance (inactive) for the next Instantiate of the same prefab.
public static class Pool
{
	static Dictionary<Transform, Stack<GameObject>> pools = new Dictionary<Transform, Stack<GameObject>>();
	// False after DestroyAllPools (at application quit) until the pool is used again.
	public static bool initialized = true;

	public static Transform Instantiate(Transform prefab, Vector3 position, Quaternion rotation)
	{
		initialized = true;
		Stack<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool))
		{
			while (pool.Count > 0)
			{
				GameObject go = pool.Pop();
				// Parked instances go with their scene or parent.
				if (go == null)
					continue;
				Transform t = go.transform;
				t.parent = null;
				t.position = position;
				t.rotation = rotation;
				t.localScale = prefab.localScale;
				go.SetActive(true);
				return t;
			}
		}
		return (Transform)Object.Instantiate(prefab, position, rotation);
	}

	public static void Destroy(GameObject go, Transform prefab)
	{
		if (go == null)
			return;
		if (prefab == null)
		{
			Object.Destroy(go);
			return;
		}
		go.SetActive(false);
		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
			pools[prefab] = pool = new Stack<GameObject>();
		if (!pool.Contains(go))
			pool.Push(go);
	}

	public static void DestroyAllPools()
	{
		foreach (Stack<GameObject> pool in pools.Values)
			foreach (GameObject go in pool)
				if (go != null)
					Object.Destroy(go);
		pools.Clear();
		initialized = false;
	}
}
