/*
 * Drives a debug camera in the mode chosen through the public mode field: following through the
 * SkaterCam on the same object, free flying, orbiting, a fixed-distance follow or a side profile
 * view. Update measures mouse movement each frame and calls an entry routine when the mode
 * switches to orbit or fixed. It then runs the current mode's update and stores this frame's mouse
 * position and deltas for the next frame. Every mode except free flight works relative to target,
 * which the first Update takes from SkaterCam's target. The orbit and fixed modes raycast from the
 * look point to keep the camera in front of geometry.
 */
using UnityEngine;

public class DirectCameraControl : MonoBehaviour{
	public enum Mode{
		SkaterCam,
		FreeCam,
		OrbitCam,
		FixedCam,
		ProfileCam,
		
		NumModes //keep this last
	}
	
	
	public float cameraMoveSpeed = 5;

	float lastMouseX;
	float lastMouseY;
	float lastDX;
	float lastDY;
	
	public float pitchSpeed = .1f;
	public float yawSpeed = -.1f;
	public float orbitPitchSpeed = -1;
	public float orbitYawSpeed = -1;
	
	/// <summary>
	/// While dragging, mouse moves smaller than mouseThresh pixels per frame are ignored; in orbit
	/// mode, moves larger than mouseMaxThresh are clamped to it.
	/// </summary>
	public int mouseThresh = 3;
	public int mouseMaxThresh = 10;

	public Mode mode;
	
	/// <summary>
	/// Compared with mode each Update to detect a switch, so entry routines run only on that frame.
	/// </summary>
	internal Mode lastMode;
	
	/// <summary>
	/// Offset from the target's position to the point the camera looks at; orbit mode applies it in
	/// the target's rotated frame.
	/// </summary>
	internal Vector3 targetOffset = Vector3.zero;

	/// <summary>
	/// Distance from the look point to the camera in fixed mode; orbit mode also overwrites it
	/// during a drag to scale the movement.
	/// </summary>
	float fixedDist = 2;

		
	GameObject target;

	public float offset_forward = 2;
	public float offset_up = 1.5f;
	public float offset_right = 0;
	public float look_offset_up = 2;
	public float look_offset_forward = 0;
	public float look_offset_right = .7f;
	
	public bool orbitMode;
	
	/// <summary>
	/// Makes Update look up SkaterCam and the target once, on the first frame rather than in Start.
	/// </summary>
	bool firstFrame;
	
	public bool fixedMode;
	
	PlayerInput input;
	
	void Start ()
	{
		lastMouseX = Input.mousePosition.x;
		lastMouseY = Input.mousePosition.y;
		
		lastDX = 0;
		lastDY = 0;
		
		targetOffset = Vector3.zero;
		
		firstFrame = true;

	}

	float deltaX;
	float deltaY;
	
	SkaterCam skaterCam;
	
	public void Update(){	
		if(input == null) {
			input = (PlayerInput)FindObjectOfType(typeof(PlayerInput));
		}
		
		deltaX = Input.mousePosition.x - lastMouseX;
		deltaY = Input.mousePosition.y - lastMouseY;
		
		//We're clicking in on the menu bar, disable clicking
		if(Input.mousePosition.y > Screen.height - 55){
			// Zeroing here also means the lastDX and lastDY stored for this frame are zero.
			deltaX = deltaY = 0;
		}

		if(firstFrame){
			firstFrame = false;

			skaterCam = GetComponent<SkaterCam>();
			// Without a SkaterCam the target stays unset unless SetTarget is called.
			if(skaterCam){
				target = skaterCam.target.gameObject;
			}
		}
		
		
		//catch mode changes
		if(mode != lastMode){
			switch(mode){
			case Mode.OrbitCam:
				OrbitEnter();
				break;
			case Mode.FixedCam:
				FixedEnter();
				break;
			}
		}
		
		switch(mode){
		// In this mode the class only forwards to SkaterCam.LateUpdate and moves nothing itself.
		case Mode.SkaterCam:
			skaterCam.LateUpdate();
			break;
		case Mode.FreeCam:
			UpdateFreeCam();
			break;
		case Mode.OrbitCam:
			UpdateOrbitCam();
			break;
		case Mode.FixedCam:
			UpdateFixedCam();
			break;
		case Mode.ProfileCam:
			UpdateProfileCam();
			break;
		}
		
		
		lastMode = mode;
		
		lastMouseX = Input.mousePosition.x;
		lastMouseY = Input.mousePosition.y;
		
		// In orbit mode these hold the clamped and averaged deltas, which the next frame's
		// smoothing averages with.
		lastDX = deltaX;
		lastDY = deltaY;

	}
	
	RaycastHit hit;
	
	void UpdateFreeCam(){
		Vector3 oldPos = transform.position;
	    if( Input.GetKey("w") )
	    {
			transform.position += transform.forward * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("s") )
	    {
	        transform.position -= transform.forward * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("a") )
	    {
	        transform.position -= transform.right * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("d") )
	    {
	        transform.position += transform.right * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("q") )
	    {
	        transform.position += transform.up * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("e") )
	    {
	        transform.position -= transform.up * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("left") )
	    {
	        transform.position -= transform.right * cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("right") )
	    {
	        transform.position += transform.right * cameraMoveSpeed * Time.deltaTime;
	    }
		// Casts along this frame's movement and one unit beyond it; on a hit the camera is placed
		// one unit back from the hit point along the move direction, so it stops short of the
		// surface.
		if(Physics.Raycast(oldPos, (transform.position - oldPos).normalized, out hit, (transform.position - oldPos).magnitude + 1, -16645)){
			transform.position = hit.point - (transform.position - oldPos).normalized;
		}
		
		if(Input.GetMouseButton(0)){
			//not enough to warrant camera movement
			if(Mathf.Abs(deltaX) < mouseThresh)
				deltaX = 0;
			if(Mathf.Abs(deltaY) < mouseThresh)
				deltaY = 0;
			
			// Roll is set back to zero on every drag.
			transform.rotation = Quaternion.Euler((transform.rotation.eulerAngles.x + deltaY * pitchSpeed), 
				                                   transform.rotation.eulerAngles.y + deltaX * yawSpeed, 0);
		}	
	}
	
	public void OrbitEnter(){
		// Starts orbiting the point SkaterCam was aiming at, at the camera's current distance from
		// the target's origin.
		targetOffset = skaterCam.currentTargetOffset;
		orbitDistance = (transform.position - target.transform.position).magnitude;
		GeneratedPlugin.DebugLog("target Offset " + targetOffset);
	}
	
	float orbitDistance;
	
	void UpdateOrbitCam(){
		
		if( Input.GetKey("w") )
	    {
			orbitDistance -= cameraMoveSpeed * Time.deltaTime;
	    }
	    if( Input.GetKey("s") )
	    {
	        orbitDistance += (cameraMoveSpeed * Time.deltaTime);
	    }
	    if( Input.GetKey("a") )
	    {
		    // The offset keys move the look point along the target's local axes, one unit per
		    // second.
		    targetOffset.z -= Time.deltaTime;
	    }
	    if( Input.GetKey("d") )
	    {
	        targetOffset.z += Time.deltaTime;
	    }
	    if( Input.GetKey("up") )
	    {
	        targetOffset.y -= Time.deltaTime;
	    }
	    if( Input.GetKey("down") )
	    {
	        targetOffset.y += Time.deltaTime;
	    }
	    if( Input.GetKey("left") )
	    {
	        targetOffset.x -= Time.deltaTime;
	    }
	    if( Input.GetKey("right") )
	    {
	        targetOffset.x += Time.deltaTime;
	    }
	    if( Input.GetKey("p") )
	    {
	    }
		
		Vector3 lookTarget = target.transform.position + (target.transform.rotation * targetOffset);
		
		if(Input.GetMouseButton(0)){
			
			//not enough to warrant camera movement
			if(Mathf.Abs(deltaX) < mouseThresh)
				deltaX = 0;
			if(Mathf.Abs(deltaY) < mouseThresh)
				deltaY = 0;
			
			//clamp to max speed
			if(Mathf.Abs(deltaX) > mouseMaxThresh)
				deltaX = mouseMaxThresh * Mathf.Sign(deltaX);
			if(Mathf.Abs(deltaY) > mouseMaxThresh)
				deltaY = mouseMaxThresh * Mathf.Sign(deltaY);
			
			// A nonzero move is averaged with last frame's delta, e.g. a raw 25 clamped to 10 with
			// a lastDX of 6 gives 8.
			if(deltaX != 0)
				deltaX = (deltaX + lastDX)/2;
			
			if(deltaY != 0)
				deltaY = (deltaY + lastDY)/2;

			// The camera is first placed orbitDistance behind the look point along its current
			// facing. It is then shifted sideways and up in proportion to that distance, so the
			// angular rate stays similar at any range. Turning to look back at the point turns
			// that shift into an orbit.
			transform.position = lookTarget - transform.rotation * Vector3.forward * orbitDistance;
			
			Vector3 lookDir = lookTarget - transform.position;
		
		
			fixedDist = lookDir.magnitude;
		
			transform.position += transform.right 	  * deltaX * orbitYawSpeed 	* Time.deltaTime * fixedDist;
			transform.position += transform.up 		  * deltaY * orbitPitchSpeed* Time.deltaTime * fixedDist;
		
			lookDir = lookTarget - transform.position;
			transform.rotation = Quaternion.LookRotation(lookDir.normalized);
			
		}
		else{
			transform.position = lookTarget - transform.rotation * Vector3.forward * orbitDistance;
		}
		
		// If geometry lies between the look point and the camera, the camera moves to the hit
		// point and orbitDistance shrinks to match, so it does not spring back afterwards.
		if(Physics.Raycast(lookTarget, (transform.position - lookTarget).normalized, out hit, (transform.position - lookTarget).magnitude, -16645)){
			transform.position = hit.point;
			orbitDistance = (lookTarget - transform.position).magnitude;
		}
	}
	
	public void FixedEnter(){
		targetOffset = skaterCam.currentTargetOffset;
		// The distance is measured from the offset look point, and UpdateFixedCam then holds it.
		fixedDist = (target.transform.position + target.transform.rotation * targetOffset - transform.position).magnitude;
	}
	
	void UpdateFixedCam(){
		// Keeps the camera's own rotation and places the camera fixedDist behind the look point;
		// the offset here is turned by the camera's rotation, not the target's.
		transform.position = target.transform.position + transform.rotation * targetOffset - transform.rotation * Vector3.forward * fixedDist;
		// On a hit the camera moves to the hit point for this frame only; fixedDist is unchanged.
		if(Physics.Raycast(target.transform.position + targetOffset, (transform.position - target.transform.position - targetOffset).normalized, out hit, (transform.position - target.transform.position - targetOffset).magnitude, -16645)){
			transform.position = hit.point;
		}
	}
	
	void UpdateProfileCam(){
		// Overwrites targetOffset with a world-space offset every frame; OrbitEnter and FixedEnter
		// reload it from SkaterCam when entered.
		targetOffset = target.transform.forward * offset_forward + offset_up * target.transform.up + offset_right * target.transform.right;
		transform.position = target.transform.position + targetOffset;
		Vector3 lookDir = target.transform.position + 
			look_offset_up * target.transform.up + 
			look_offset_right * target.transform.right + 
			look_offset_forward * target.transform.forward - 
			transform.position;
		transform.rotation = Quaternion.LookRotation(lookDir.normalized);
	}
	
	/// <summary>
	/// If this is called before the first Update, the first-frame lookup replaces the target
	/// whenever a SkaterCam exists.
	/// </summary>
	public void SetTarget(Transform t){
		target = t.gameObject;
	}
	
}
