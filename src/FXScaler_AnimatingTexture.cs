using UnityEngine;

[AddComponentMenu("FX/FXScaler - AnimatingTexture")]
public class FXScaler_AnimatingTexture : FXScaler_Base
{
	/// <summary>
	/// Scales an Animating_Texture_Script's frame rate between two set values according to the
	/// effect intensity passed to UpdateScale.
	/// </summary>
	private void Start()
	{
		this.ats = base.GetComponent<Animating_Texture_Script>();
		if (this.ats == null)
		{
			GeneratedPlugin.DebugLogWarning("FXScaler_AnimatingTexture found on object " + base.name + " with no Animating_Texture_Script component!");
            return;
		}
	}

	public override void UpdateScale(float pct)
	{
		// In the editor Start has not run, so the component is looked up on demand.
		if (!Application.isPlaying && this.ats == null)
		{
			this.ats = base.GetComponent<Animating_Texture_Script>();
		}
		if (this.ats == null)
		{
			return;
		}
		// Squaring makes the response slow at low intensity: 0.5 becomes 0.25, a quarter of the
		// way from min to max.
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		this.ats.framesPerSecond = Mathf.Lerp(this.min_framesPerSecond, this.max_framesPerSecond, pct);
	}

	private Animating_Texture_Script ats;

	public float min_framesPerSecond = 12f;

	public float max_framesPerSecond = 12f;
}
