using UnityEngine;

/// <summary>
/// TextureScrolling
/// Use on a plane or quad to create a scrolling animated texture
/// </summary>
[System.Serializable]
public class TextureScrolling : MonoBehaviour {
	public float scrollSpeed = 0.5f;
	public bool  u;
	public bool  v;
	
	public void Update () {
		bool sc = true;
		
		// Wraps to one repeat: 3 s at speed 0.5 gives 1.5, then 0.5.
		float offset = Time.time * scrollSpeed % 1;
		
		// Neither flag set leaves the offset untouched.
		if ((u == sc) && (v == sc))
			renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, offset));
		else if (u == sc)
			renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
		else if (v == sc)
			renderer.material.SetTextureOffset("_MainTex", new Vector2(0, offset));		
	}
}
