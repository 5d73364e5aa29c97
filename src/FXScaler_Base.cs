using UnityEngine;

// Token: 0x02000207 RID: 519
public class FXScaler_Base : MonoBehaviour
{
	// Token: 0x040005FC RID: 1532
	public bool isInitialized;

	// Token: 0x060011E7 RID: 4583 RVA: 0x00066D64 File Offset: 0x00064F64
	private void OnEnable()
	{
		if (Application.isPlaying)
		{
			this.UpdateScale(0f);
		}
	}

	// Token: 0x060011E8 RID: 4584 RVA: 0x0001054F File Offset: 0x0000E74F
	public virtual void UpdateScale(float pct)
	{
	}
}
