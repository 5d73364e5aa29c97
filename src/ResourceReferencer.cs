using UnityEngine;

// Stores references to built-in assets (such as default font, etc) so they
// don't get stripped out.

public class ResourceReferencer : MonoBehaviour {

	public Object[] allAssets;

	// Use this for initialization
	void Start () {
		// allAssets must be assigned; a null array throws on Length below.
		AssetManager mgr = AssetManager.instance;

		// Assets are here so the resources don't get stripped when compiling for iOS
		for(int i=0; i<allAssets.Length; i++)
			mgr.AddAsset(allAssets[i]);
	}
}
