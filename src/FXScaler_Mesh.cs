using UnityEngine;

// Token: 0x02000218 RID: 536
[AddComponentMenu("FX/FXScaler - Mesh")]
public class FXScaler_Mesh : FXScaler_Base
{
	// Token: 0x06001253 RID: 4691 RVA: 0x0006ABF3 File Offset: 0x00068DF3
	public override void UpdateScale(float pct)
	{
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		base.transform.localScale = Vector3.Lerp(this.min_scale, this.max_scale, pct);
	}

	// Token: 0x04001063 RID: 4195
	public Vector3 min_scale = Vector3.one;

	// Token: 0x04001064 RID: 4196
	public Vector3 max_scale = Vector3.one;
}
