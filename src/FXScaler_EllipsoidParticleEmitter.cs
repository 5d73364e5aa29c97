using UnityEngine;

[AddComponentMenu("FX/FXScaler - EllipsoidParticleEmitter")]
public class FXScaler_EllipsoidParticleEmitter : FXScaler_Base
{
	// Token: 0x0600114E RID: 4430 RVA: 0x00066CB1 File Offset: 0x00064EB1
	private void Start()
	{
		this.pe = base.GetComponent<ParticleEmitter>();
		if (this.pe == null)
		{
			GeneratedPlugin.DebugLogWarning("FXScaler_EllipsoidParticleEmitter found on object " + base.name + " with no ParticleEmitter component!");
            return;
		}
	}

	// Token: 0x0600114F RID: 4431 RVA: 0x00066CEC File Offset: 0x00064EEC
	public override void UpdateScale(float pct)
	{
		if (!Application.isPlaying && this.pe == null)
		{
			this.pe = base.GetComponent<ParticleEmitter>();
		}
		if (this.pe == null)
		{
			return;
		}
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		this.pe.emit = (pct > 0f);
		this.pe.minSize = Mathf.Lerp(this.min_minSize, this.max_minSize, pct);
		this.pe.maxSize = Mathf.Lerp(this.min_maxSize, this.max_maxSize, pct);
		this.pe.minEnergy = Mathf.Lerp(this.min_minEnergy, this.max_minEnergy, pct);
		this.pe.maxEnergy = Mathf.Lerp(this.min_maxEnergy, this.max_maxEnergy, pct);
		this.pe.minEmission = Mathf.Lerp(this.min_minEmission, this.max_minEmission, pct);
		this.pe.maxEmission = Mathf.Lerp(this.min_maxEmission, this.max_maxEmission, pct);
		this.pe.worldVelocity = Vector3.Lerp(this.min_worldVelocity, this.max_worldVelocity, pct);
		this.pe.localVelocity = Vector3.Lerp(this.min_localVelocity, this.max_localVelocity, pct);
		this.pe.rndVelocity = Vector3.Lerp(this.min_rndVelocity, this.max_rndVelocity, pct);
		this.pe.emitterVelocityScale = Mathf.Lerp(this.min_emitterVelocityScale, this.max_emitterVelocityScale, pct);
		this.pe.angularVelocity = Mathf.Lerp(this.min_angularVelocity, this.max_angularVelocity, pct);
		this.pe.rndAngularVelocity = Mathf.Lerp(this.min_rndAngularVelocity, this.max_rndAngularVelocity, pct);
	}

	// Token: 0x04000F68 RID: 3944
	public float min_minSize;

	// Token: 0x04000F69 RID: 3945
	public float min_maxSize;

	// Token: 0x04000F6A RID: 3946
	public Vector3 min_worldVelocity = Vector3.zero;

	// Token: 0x04000F6B RID: 3947
	public Vector3 min_localVelocity = Vector3.zero;

	// Token: 0x04000F6C RID: 3948
	public Vector3 min_rndVelocity = Vector3.zero;

	// Token: 0x04000F6D RID: 3949
	public float min_minEnergy;

	// Token: 0x04000F6E RID: 3950
	public float min_maxEnergy;

	// Token: 0x04000F6F RID: 3951
	public float min_minEmission;

	// Token: 0x04000F70 RID: 3952
	public float min_maxEmission;

	// Token: 0x04000F71 RID: 3953
	public float min_emitterVelocityScale;

	// Token: 0x04000F72 RID: 3954
	public float min_angularVelocity;

	// Token: 0x04000F73 RID: 3955
	public float min_rndAngularVelocity;

	// Token: 0x04000F74 RID: 3956
	public float max_minSize;

	// Token: 0x04000F75 RID: 3957
	public float max_maxSize;

	// Token: 0x04000F76 RID: 3958
	public Vector3 max_worldVelocity = Vector3.zero;

	// Token: 0x04000F77 RID: 3959
	public Vector3 max_localVelocity = Vector3.zero;

	// Token: 0x04000F78 RID: 3960
	public Vector3 max_rndVelocity = Vector3.zero;

	// Token: 0x04000F79 RID: 3961
	public float max_minEnergy;

	// Token: 0x04000F7A RID: 3962
	public float max_maxEnergy;

	// Token: 0x04000F7B RID: 3963
	public float max_minEmission;

	// Token: 0x04000F7C RID: 3964
	public float max_maxEmission;

	// Token: 0x04000F7D RID: 3965
	public float max_emitterVelocityScale;

	// Token: 0x04000F7E RID: 3966
	public float max_angularVelocity;

	// Token: 0x04000F7F RID: 3967
	public float max_rndAngularVelocity;

	// Token: 0x04000F80 RID: 3968
	private ParticleEmitter pe;
}
