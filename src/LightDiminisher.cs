using UnityEngine;

/// <summary>
/// Fades its light's intensity with the main camera's distance: full up to startFadeDistance, off from
/// endFadeDistance. SceneRenderingManager leaves such lights alone.
/// </summary>
[RequireComponent(typeof(Light))]
public class LightDiminisher : MonoBehaviour
{
	public float startFadeDistance = 50.0f;
	public float endFadeDistance = 100.0f;
	
	private float maxIntensity;
	
	void Start()
	{
		maxIntensity = light.intensity;
	}
	
	void Update()
	{
		if (Camera.main == null)
			return;
		
		float dist = (Camera.main.transform.position - transform.position).magnitude;
		float t = Mathf.Clamp01((dist - startFadeDistance) / Mathf.Max(endFadeDistance - startFadeDistance, 0.001f));
		light.intensity = maxIntensity * (1.0f - t);
		light.enabled = t < 1.0f;
	}
}
