/*
 * Scales a ParticleRenderer's camera velocity scale, length scale, velocity scale and maximum
 * particle size by lerping between min_ and max_ fields. It follows the same cache, lazy lookup
 * and squared-input path as the ParticleAnimator scaler.
 */
using UnityEngine;

[AddComponentMenu("FX/FXScaler - ParticleRenderer")]
public class FXScaler_ParticleRenderer : FXScaler_Base {
	public float min_cameraVelocityScale;
	public float min_lengthScale;
	public float min_velocityScale;
	public float min_maxParticleSize;
	
	
	
	
	public float max_cameraVelocityScale;
	public float max_lengthScale;
	public float max_velocityScale;
	public float max_maxParticleSize;
	
	
	
	private ParticleRenderer pr;
	
	void Start() {
		pr = GetComponent<ParticleRenderer>();
		
		if (pr == null) {
			GeneratedPlugin.DebugLogWarning("FXScaler_ParticleRenderer found on object " + name + " with no ParticleRenderer component!");
			return;
		}
	}
	
	public override void UpdateScale (float pct) {
		// Outside play mode the renderer may not be cached yet, so it is looked up here.
		if (!Application.isPlaying && pr == null) {
			pr = GetComponent<ParticleRenderer>();
		}
		
		if (pr == null) {
			return;
		}
		
		// clamp 0-1 and square it so on the 0 side it's a long slow ease in
		pct = Mathf.Clamp(pct * pct, 0, 1);
		
		// Worked example: an input of 0.5 squares to 0.25, so a min of 0 and a max of 4 give 1.
		pr.cameraVelocityScale = Mathf.Lerp(min_cameraVelocityScale, max_cameraVelocityScale, pct);
		pr.lengthScale = Mathf.Lerp(min_lengthScale, max_lengthScale, pct);
		pr.velocityScale = Mathf.Lerp(min_velocityScale, max_velocityScale, pct);
		pr.maxParticleSize = Mathf.Lerp(min_maxParticleSize, max_maxParticleSize, pct);
	}
}
