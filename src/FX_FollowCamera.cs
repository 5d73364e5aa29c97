/*
 * Each frame, copies the main camera's position and, if enabled, its rotation onto this object; it
 * does nothing without a main camera.
 */
using UnityEngine;

public class FX_FollowCamera : MonoBehaviour {
	
	public bool matchPosition = true;
	public bool matchRotation = false;
	
	void Update () {
		if (Camera.main != null) {
			if (matchPosition) {
				transform.position = Camera.main.transform.position;
			}
			if (matchRotation) {
				transform.rotation = Camera.main.transform.rotation;
			}
		}
	}
}
