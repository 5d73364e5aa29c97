/*
 * On its first Update, forces a garbage collection and starts unloading unused assets; when that
 * finishes it collects again, sets the static isDone and destroys its object. Reset clears isDone.
 */
using UnityEngine;

public class Unloader : MonoBehaviour
{
	internal static bool isDone = false;
	private AsyncOperation asyncUnload;
	private bool isActive;
	
	public static void Reset()
	{
		isDone = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isActive)
		{
			System.GC.Collect();
			asyncUnload = Resources.UnloadUnusedAssets();
			isActive = true;
		}
		else if (asyncUnload.isDone)
		{
			System.GC.Collect();
			isDone = true;
			Destroy(gameObject);
		}
	}
}
