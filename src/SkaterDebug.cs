/*
 * Debug overlay for a Skater. It draws a short green line along the skater's forward axis and
 * labels the skater on screen with its locomotion state plus any animation states recorded by
 * StoreDebugAnimationStatesInfo.
 */
using UnityEngine;

[RequireComponent (typeof(Skater))]
public class SkaterDebug : MonoBehaviour {
	
	private Skater skater;
	private Camera cam;
	private LineRenderer debugLines;
	private string animStatesInfo = "";
	
	private void Awake() {
		skater = GetComponent<Skater>();
		cam = Camera.main;
	}
	
	/// <summary>
	/// Rebuilds the text from scratch, one line per enabled state, each with its weight to two
	/// decimals.
	/// </summary>
	public void StoreDebugAnimationStatesInfo(SkaterAnim anim) {
		animStatesInfo = "";
		foreach (AnimationState state in anim.objectToAnimate.animation) {
			if (state.enabled) {
				animStatesInfo += "\n" + state.name + " " + state.weight.ToString("0.00");
			}
		}
	}
	
	public void Start () {
		debugLines  = skater.gameObject.AddComponent<LineRenderer>();
		
		debugLines.useWorldSpace = false;
		debugLines.enabled = true;
		debugLines.SetVertexCount(2);
		debugLines.SetColors(Color.green, Color.green);
		
	}

	void LateUpdate () {
		Vector3 facingVec = skater.gameObject.transform.rotation * Vector3.forward;
		
		
		// Undoing the same rotation leaves Vector3.forward, which suits the renderer's local
		// space.
		facingVec = Quaternion.Inverse(skater.gameObject.transform.rotation) * facingVec;
		
		debugLines.SetPosition(0, new Vector3(0,0,0));
		debugLines.SetPosition(1, facingVec);
	}
	
	void OnGUI() {
		
		GUI.color = Color.black;
		
		Vector3 pos = cam.WorldToScreenPoint(skater.gameObject.transform.position);
		
		// An 80 by 40 label centred on the skater's screen point.
		Rect labelRect = new Rect(pos.x - 40, pos.y - 20, 80, 40);
		GUI.Label(labelRect, skater.lState.ToString() + animStatesInfo);
	}
}
