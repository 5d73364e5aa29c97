using UnityEngine;

/// <summary>
/// Follow camera: trails its target from behind and above and looks at a point just above it. While the target is
/// high above the ground (big air) it pulls further back.
/// </summary>
public class SkaterCam : MonoBehaviour
{
	public Transform target;
	public Vector3 followOffset = new Vector3(0.0f, 2.5f, -6.0f);
	public Vector3 bigAirFollowOffset = new Vector3(0.0f, 5.0f, -11.0f);
	public Vector3 lookOffset = new Vector3(0.0f, 1.0f, 0.0f);
	public float bigAirHeight = 8.0f;
	public float followSpeed = 6.0f;
	
	internal bool bigAirMode = false;
	internal Vector3 currentTargetOffset;
	
	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
	}
	
	public void LateUpdate()
	{
		if (target == null)
			return;
		
		bigAirMode = true;
		foreach (RaycastHit hit in Physics.RaycastAll(target.position + Vector3.up, Vector3.down, bigAirHeight + 1f, Physics.DefaultRaycastLayers))
		{
			if (hit.transform.root != target.root)
			{
				bigAirMode = false;
				break;
			}
		}
		
		Vector3 flatForward = target.forward;
		flatForward.y = 0.0f;
		if (flatForward.sqrMagnitude < 0.0001f)
			flatForward = Vector3.forward;
		Quaternion heading = Quaternion.LookRotation(flatForward.normalized);
		
		Vector3 desired = target.position + heading * (bigAirMode ? bigAirFollowOffset : followOffset);
		transform.position = Vector3.Lerp(transform.position, desired, Mathf.Clamp01(followSpeed * Time.deltaTime));
		currentTargetOffset = lookOffset;
		transform.rotation = Quaternion.LookRotation(target.position + currentTargetOffset - transform.position);
	}
}
