using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MUIImage))]

//
// MUISpriteBounds updates the box collider to match the size of the image
//
public class MUISpriteBounds : MonoBehaviour
{
	[HideInInspector]
	public MUIImage muiimage;// the image we are checking size off
	[HideInInspector]
	public BoxCollider boxCollider;// the collider to update	

	public float colliderScaleX = 1f;// scale x of the collider
	public float colliderScaleY = 1f;// scale y of the collider

	private Vector3 oldSize = Vector3.zero;// size last frame
	
	public void Start()
	{
		if(muiimage == null)
		{
			muiimage = (MUIImage) GetComponent(typeof(MUIImage));
			if(muiimage == null)
			{
				GeneratedPlugin.DebugLogError("There should be a MUIImage!");
			}
		}
		
		if(boxCollider == null)
		{
			boxCollider = (BoxCollider) GetComponent(typeof(BoxCollider));
			if(boxCollider == null)
			{
				GeneratedPlugin.DebugLogError("There should be a BoxCollider!");
			}
		}
		boxCollider.hideFlags = HideFlags.HideInInspector;
		boxCollider.enabled = true;		
	}
	
	public void Update()
	{	
		// update the collider when the size changes
		Vector3 size = new Vector3(muiimage.width * colliderScaleX, muiimage.height * colliderScaleY, 0);
		// The collider is resized only when the size changes, not every frame.
		if(size != oldSize)
		{
			boxCollider.size = size;
			oldSize = size;
		}
	}
	
	public void OnDestroy()
	{
		if(boxCollider != null)
		{
			// The collider is shown in the inspector again once this component stops managing it.
			boxCollider.hideFlags = HideFlags.None;
		}		
	}
}//class
