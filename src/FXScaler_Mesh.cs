/*
 * Sets this transform's local scale between min_scale and max_scale on a squared, clamped
 * intensity curve.
 */
using UnityEngine;

[AddComponentMenu("FX/FXScaler - Mesh")]
public class FXScaler_Mesh : FXScaler_Base
{
	public override void UpdateScale(float pct)
	{
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		base.transform.localScale = Vector3.Lerp(this.min_scale, this.max_scale, pct);
	}

	public Vector3 min_scale = Vector3.one;

	public Vector3 max_scale = Vector3.one;
}
