using UnityEngine;

[AddComponentMenu("FX/FXScaler - AnimatingTexture")]
public class FXScaler_AnimatingTexture : FXScaler_Base
{
	// Token: 0x0600116D RID: 4461 RVA: 0x00066D8F File Offset: 0x00064F8F
	private void Start()
	{
		this.ats = base.GetComponent<Animating_Texture_Script>();
		if (this.ats == null)
		{
			GeneratedPlugin.DebugLogWarning("FXScaler_AnimatingTexture found on object " + base.name + " with no Animating_Texture_Script component!");
            return;
		}
	}

	// Token: 0x0600116E RID: 4462 RVA: 0x00066DC8 File Offset: 0x00064FC8
	public override void UpdateScale(float pct)
	{
		if (!Application.isPlaying && this.ats == null)
		{
			this.ats = base.GetComponent<Animating_Texture_Script>();
		}
		if (this.ats == null)
		{
			return;
		}
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		this.ats.framesPerSecond = Mathf.Lerp(this.min_framesPerSecond, this.max_framesPerSecond, pct);
	}

	// Token: 0x04000F8F RID: 3983
	private Animating_Texture_Script ats;

	// Token: 0x04000F90 RID: 3984
	public float min_framesPerSecond = 12f;

	// Token: 0x04000F91 RID: 3985
	public float max_framesPerSecond = 12f;
}
