using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000204 RID: 516
[AddComponentMenu("FX/FXScaler - Line Effect")]
public class FXScaler_LineEffect : FXScaler_Base
{
	// Token: 0x06001122 RID: 4386 RVA: 0x00066C0C File Offset: 0x00064E0C
	private void Start()
	{
		this.le = base.GetComponent<LineEffect>();
		if (this.le == null)
		{
			GeneratedPlugin.DebugLogWarning("FXScaler_LineEffect found on object " + base.name + " with no LineEffect component!");
		}
	}

	// Token: 0x06001123 RID: 4387 RVA: 0x00066C44 File Offset: 0x00064E44
	public override void UpdateScale(float pct)
	{
		if (!Application.isPlaying && this.le == null)
		{
			this.le = base.GetComponent<LineEffect>();
		}
		if (this.le == null)
		{
			return;
		}
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		if (this.min_fixedPoints != null && this.max_fixedPoints != null)
		{
			if (this.min_fixedPoints.Count == this.max_fixedPoints.Count)
			{
				if (this.max_fixedPoints.Count > 0)
				{
					for (int i = 0; i < this.max_fixedPoints.Count; i++)
					{
						this.le.fixedPoints[i] = Vector3.Lerp(this.min_fixedPoints[i], this.max_fixedPoints[i], pct);
					}
				}
			}
		}
		this.le.lineStartWidth = Mathf.Lerp(this.min_startWidth, this.max_startWidth, pct);
		this.le.lineEndWidth = Mathf.Lerp(this.min_endWidth, this.max_endWidth, pct);
		this.le.lineStartColor = Color.Lerp(this.min_startColor, this.max_startColor, pct);
		this.le.lineEndColor = Color.Lerp(this.min_endColor, this.max_endColor, pct);
		this.le.numZigs = Mathf.RoundToInt(Mathf.Lerp((float)this.min_numZigs, (float)this.max_numZigs, pct));
		this.le.minZigScale = Mathf.Lerp(this.min_minZigScale, this.max_minZigScale, pct);
		this.le.maxZigScale = Mathf.Lerp(this.min_maxZigScale, this.max_maxZigScale, pct);
		this.le.minZigAmp = Mathf.Lerp(this.min_minZigAmp, this.max_minZigAmp, pct);
		this.le.maxZigAmp = Mathf.Lerp(this.min_maxZigAmp, this.max_maxZigAmp, pct);
		this.le.minTracerLength = Mathf.Lerp(this.min_minTracerLength, this.max_minTracerLength, pct);
		this.le.maxTracerLength = Mathf.Lerp(this.min_maxTracerLength, this.max_maxTracerLength, pct);
		this.le.lineVolume = Mathf.Lerp(this.min_volume, this.max_volume, pct);
		this.le.minPitch = Mathf.Lerp(this.min_minPitch, this.max_minPitch, pct);
		this.le.maxPitch = Mathf.Lerp(this.min_maxPitch, this.max_maxPitch, pct);
		this.le.minDistance = Mathf.Lerp(this.min_minDistance, this.max_minDistance, pct);
		this.le.maxDistance = Mathf.Lerp(this.min_maxDistance, this.max_maxDistance, pct);
	}

	// Token: 0x04000F9B RID: 3995
	public List<Vector3> min_fixedPoints = new List<Vector3>();

	// Token: 0x04000F9C RID: 3996
	public float min_startWidth = 1f;

	// Token: 0x04000F9D RID: 3997
	public float min_endWidth = 1f;

	// Token: 0x04000F9E RID: 3998
	public Color min_startColor = Color.white;

	// Token: 0x04000F9F RID: 3999
	public Color min_endColor = Color.white;

	// Token: 0x04000FA0 RID: 4000
	public int min_numZigs;

	// Token: 0x04000FA1 RID: 4001
	public float min_minZigScale;

	// Token: 0x04000FA2 RID: 4002
	public float min_maxZigScale;

	// Token: 0x04000FA3 RID: 4003
	public float min_minZigAmp;

	// Token: 0x04000FA4 RID: 4004
	public float min_maxZigAmp;

	// Token: 0x04000FA5 RID: 4005
	public float min_minTracerLength = 1f;

	// Token: 0x04000FA6 RID: 4006
	public float min_maxTracerLength = 1f;

	// Token: 0x04000FA7 RID: 4007
	public float min_volume = 1f;

	// Token: 0x04000FA8 RID: 4008
	public float min_minPitch = 1f;

	// Token: 0x04000FA9 RID: 4009
	public float min_maxPitch = 1f;

	// Token: 0x04000FAA RID: 4010
	public float min_minDistance = 5f;

	// Token: 0x04000FAB RID: 4011
	public float min_maxDistance = 50f;

	// Token: 0x04000FAC RID: 4012
	public List<Vector3> max_fixedPoints = new List<Vector3>();

	// Token: 0x04000FAD RID: 4013
	public float max_startWidth = 1f;

	// Token: 0x04000FAE RID: 4014
	public float max_endWidth = 1f;

	// Token: 0x04000FAF RID: 4015
	public Color max_startColor = Color.white;

	// Token: 0x04000FB0 RID: 4016
	public Color max_endColor = Color.white;

	// Token: 0x04000FB1 RID: 4017
	public int max_numZigs;

	// Token: 0x04000FB2 RID: 4018
	public float max_minZigScale;

	// Token: 0x04000FB3 RID: 4019
	public float max_maxZigScale;

	// Token: 0x04000FB4 RID: 4020
	public float max_minZigAmp;

	// Token: 0x04000FB5 RID: 4021
	public float max_maxZigAmp;

	// Token: 0x04000FB6 RID: 4022
	public float max_minTracerLength = 1f;

	// Token: 0x04000FB7 RID: 4023
	public float max_maxTracerLength = 1f;

	// Token: 0x04000FB8 RID: 4024
	public float max_volume = 1f;

	// Token: 0x04000FB9 RID: 4025
	public float max_minPitch = 1f;

	// Token: 0x04000FBA RID: 4026
	public float max_maxPitch = 1f;

	// Token: 0x04000FBB RID: 4027
	public float max_minDistance = 5f;

	// Token: 0x04000FBC RID: 4028
	public float max_maxDistance = 50f;

	// Token: 0x04000FBD RID: 4029
	private LineEffect le;
}
