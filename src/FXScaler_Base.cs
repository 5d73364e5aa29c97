/*
 * Base for the effect scalers; it resets each scaler to intensity 0 whenever it is enabled in play
 * mode.
 */
using UnityEngine;

public class FXScaler_Base : MonoBehaviour
{
	public bool isInitialized;

	private void OnEnable()
	{
		if (Application.isPlaying)
		{
			this.UpdateScale(0f);
		}
	}

	public virtual void UpdateScale(float pct)
	{
	}
}
