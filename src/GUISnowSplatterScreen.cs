/*
 * Full-screen snow hit effect. Once enabled, Update fades a splatter image in over a quarter
 * second and a white overlay over one second. It then stops updating until the next enable resets
 * both.
 */
using UnityEngine;

public class GUISnowSplatterScreen : GUIScreenBase 
{
	public MUIImage snowSplatterImage;
	public MUIImage whiteImage;
	
	private const float SPLATTER_TIME = 0.25f;
	private const float WHITE_TIME = 1.0f;
	
	private float splatterTimer;
	private float whiteTimer;
	
	private bool isDone;
	
	//-----------------------------------------------------------------------------
	
	internal static GUISnowSplatterScreen instance
	{
		get
		{
			return DisabledSingleton<GUISnowSplatterScreen>.instance;
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public void Activate()
	{
		Util.SetActive(this.gameObject, true);
	}
	
	//-----------------------------------------------------------------------------
	
	
	public void Deactivate()
	{
		Util.SetActive(this.gameObject, false);
	}
	
	//-----------------------------------------------------------------------------
	
	void Update()
	{
		if (isDone)
		{
			return;
		}
		
		splatterTimer += Time.deltaTime;
		whiteTimer += Time.deltaTime;
		
		// Alpha is elapsed time divided by duration, clamped to 0..1. At 0.5 seconds the splatter
		// is fully opaque and the white overlay is at 0.5.
		float splatterAlpha = Mathf.Clamp01(splatterTimer / SPLATTER_TIME);
		float whiteAlpha = Mathf.Clamp01(whiteTimer / WHITE_TIME);
		
		snowSplatterImage.SetAlpha(splatterAlpha);
		whiteImage.SetAlpha(whiteAlpha);
		
		// Updates stop once both ramps are full, about one second after enable.
		if (splatterAlpha >= 1.0f && whiteAlpha >= 1.0f)
		{
			isDone = true;
		}
	}	
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			// Resetting on enable lets a reused instance replay the effect from transparent.
			isDone = false;
			splatterTimer = 0f;
			whiteTimer = 0f;
			
			snowSplatterImage.SetAlpha(0f);
			whiteImage.SetAlpha(0f);
		}
	}
	//-----------------------------------------------------------------------------
}
