/*
 * Drives a ParticleAnimator's settings from one scale value by blending each property between a
 * min_ and a max_ field set. Start caches the component and warns if it is missing. UpdateScale
 * looks it up again outside play mode, squares and clamps the input, then writes every blended
 * value to the animator.
 */
using UnityEngine;

[AddComponentMenu("FX/FXScaler - ParticleAnimator")]
public class FXScaler_ParticleAnimator : FXScaler_Base {

	/// <summary>
	/// The min_ and max_ colour arrays each need at least five entries, because UpdateScale reads
	/// indices 0 to 4 from both.
	/// </summary>
	public Color[] min_colorAnimation = new Color[5];
	public float min_sizeGrow;
	public Vector3 min_worldRotationAxis = Vector3.zero;
	public Vector3 min_localRotationAxis = Vector3.zero;
	public Vector3 min_rndForce = Vector3.zero;
	public Vector3 min_force = Vector3.zero;
	public float min_damping;
	
	
	
	
	
	public Color[] max_colorAnimation = new Color[5];
	public float max_sizeGrow;
	public Vector3 max_worldRotationAxis = Vector3.zero;
	public Vector3 max_localRotationAxis = Vector3.zero;
	public Vector3 max_rndForce = Vector3.zero;
	public Vector3 max_force = Vector3.zero;
	public float max_damping;
	
	
	
	private ParticleAnimator pa;
	/// <summary>
	/// Reused buffer for the blended colours, so no new array is allocated per call; it is assigned
	/// to the animator after filling.
	/// </summary>
	private Color[] curColors = new Color[5];
	
	void Start() {
		pa = GetComponent<ParticleAnimator>();
		
		if (pa == null) {
			GeneratedPlugin.DebugLogWarning("FXScaler_ParticleAnimator found on object " + name + " with no ParticleAnimator component!");
			return;
		}
	}
	
	public override void UpdateScale (float pct) {
		// Outside play mode the component may not be cached yet, so it is fetched here to let
		// scaling work in the editor.
		if (!Application.isPlaying && pa == null) {
			pa = GetComponent<ParticleAnimator>();
		}
		
		if (pa == null) {
			return;
		}
		
		// clamp 0-1 and square it so on the 0 side it's a long slow ease in
		pct = Mathf.Clamp(pct * pct, 0, 1);
		
		// Worked example: an input of 0.5 becomes 0.25, so each colour lies a quarter of the way
		// from its min to its max.
		for (int i = 0; i < 5; i++) {
			curColors[i] = Color.Lerp(min_colorAnimation[i], max_colorAnimation[i], pct);
		}
		pa.colorAnimation = curColors;
		
		pa.worldRotationAxis = Vector3.Lerp(min_worldRotationAxis, max_worldRotationAxis, pct);
		pa.localRotationAxis = Vector3.Lerp(min_localRotationAxis, max_localRotationAxis, pct);
		pa.sizeGrow = Mathf.Lerp(min_sizeGrow, max_sizeGrow, pct);
		pa.rndForce = Vector3.Lerp(min_rndForce, max_rndForce, pct);
		pa.force = Vector3.Lerp(min_force, max_force, pct);
		pa.damping = Mathf.Lerp(min_damping, max_damping, pct);
		
	}
}
