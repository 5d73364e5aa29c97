/*
 * Each frame turns the chosen local axis toward the main camera, first snapping to the parent's
 * position if SetParent gave one; the parent's rotation is not followed.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {
	public FacingAxis axis = FacingAxis.Forward;
	public enum FacingAxis{
		Forward,
		Up,
		Right
	}
	Transform parent;

	public void SetParent(Transform t){
		parent = t;
	}

	void Update () {
		if(parent){
			transform.position = parent.position;
		}
		Vector3 cPos = (Camera.main.transform.position - transform.position).normalized;
		
		switch(axis){
			case FacingAxis.Forward:
				transform.forward = cPos;
				break;
			case FacingAxis.Up:
				transform.up = cPos;
				break;
			case FacingAxis.Right:
				transform.right = cPos;
				break;
				
		}
		
	}
}
