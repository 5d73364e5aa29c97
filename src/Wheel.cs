/*
 * Holds one wheel's ground contact and position data; on Awake it caches its transform and creates
 * its Probe with a layer mask.
 */
using UnityEngine;

public class Wheel : MonoBehaviour {

	public int num;
	
	internal bool collidedThisFrame;
	internal float highY;

	internal Vector3 groundNorm;
	internal Vector3 groundPos;
	
	internal Vector3 curPos;
	internal Vector3 lastPos;
	internal Probe probe;
	
	public Transform myTransform;

	void Awake () {
		myTransform = transform;
		probe = new Probe(-16645);
	}

    
}
