/*
 * Maps an effect intensity onto a legacy ParticleEmitter by interpolating each emitter setting
 * between a min_ value and a max_ value. Start caches the emitter and logs a warning if it is
 * missing; the base class calls UpdateScale(0) on enable, and outside play mode the emitter is
 * fetched on the first call. Input is squared and clamped to 0 through 1 before use.
 */
using UnityEngine;

[AddComponentMenu("FX/FXScaler - EllipsoidParticleEmitter")]
public class FXScaler_EllipsoidParticleEmitter : FXScaler_Base
{
	private void Start()
	{
		this.pe = base.GetComponent<ParticleEmitter>();
		if (this.pe == null)
		{
			GeneratedPlugin.DebugLogWarning("FXScaler_EllipsoidParticleEmitter found on object " + base.name + " with no ParticleEmitter component!");
            return;
		}
	}

	public override void UpdateScale(float pct)
	{
		// Editor calls can come before Start, so the emitter is fetched here instead.
		if (!Application.isPlaying && this.pe == null)
		{
			this.pe = base.GetComponent<ParticleEmitter>();
		}
		if (this.pe == null)
		{
			return;
		}
		// Squared curve: an input of 0.5 gives 0.25, and inputs above 1 clamp to 1.
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		// Emission stops only at exactly zero intensity; any positive value, however small, keeps
		// the emitter running.
		this.pe.emit = (pct > 0f);
		// Each setting takes the min_ value at 0 and the max_ value at 1; at 0.25 with min 1 and
		// max 5 the size is 2.
		this.pe.minSize = Mathf.Lerp(this.min_minSize, this.max_minSize, pct);
		this.pe.maxSize = Mathf.Lerp(this.min_maxSize, this.max_maxSize, pct);
		this.pe.minEnergy = Mathf.Lerp(this.min_minEnergy, this.max_minEnergy, pct);
		this.pe.maxEnergy = Mathf.Lerp(this.min_maxEnergy, this.max_maxEnergy, pct);
		this.pe.minEmission = Mathf.Lerp(this.min_minEmission, this.max_minEmission, pct);
		this.pe.maxEmission = Mathf.Lerp(this.min_maxEmission, this.max_maxEmission, pct);
		// Vector settings are interpolated per component on the same curve.
		this.pe.worldVelocity = Vector3.Lerp(this.min_worldVelocity, this.max_worldVelocity, pct);
		this.pe.localVelocity = Vector3.Lerp(this.min_localVelocity, this.max_localVelocity, pct);
		this.pe.rndVelocity = Vector3.Lerp(this.min_rndVelocity, this.max_rndVelocity, pct);
		this.pe.emitterVelocityScale = Mathf.Lerp(this.min_emitterVelocityScale, this.max_emitterVelocityScale, pct);
		this.pe.angularVelocity = Mathf.Lerp(this.min_angularVelocity, this.max_angularVelocity, pct);
		this.pe.rndAngularVelocity = Mathf.Lerp(this.min_rndAngularVelocity, this.max_rndAngularVelocity, pct);
	}

	/// <summary>
	/// The min_ fields are the emitter settings used at intensity 0; the float ones default to 0.
	/// </summary>
	public float min_minSize;

	public float min_maxSize;

	public Vector3 min_worldVelocity = Vector3.zero;

	public Vector3 min_localVelocity = Vector3.zero;

	public Vector3 min_rndVelocity = Vector3.zero;

	public float min_minEnergy;

	public float min_maxEnergy;

	public float min_minEmission;

	public float min_maxEmission;

	public float min_emitterVelocityScale;

	public float min_angularVelocity;

	public float min_rndAngularVelocity;

	/// <summary>
	/// The max_ fields are the emitter settings used at intensity 1.
	/// </summary>
	public float max_minSize;

	public float max_maxSize;

	public Vector3 max_worldVelocity = Vector3.zero;

	public Vector3 max_localVelocity = Vector3.zero;

	public Vector3 max_rndVelocity = Vector3.zero;

	public float max_minEnergy;

	public float max_maxEnergy;

	public float max_minEmission;

	public float max_maxEmission;

	public float max_emitterVelocityScale;

	public float max_angularVelocity;

	public float max_rndAngularVelocity;

	private ParticleEmitter pe;
}
