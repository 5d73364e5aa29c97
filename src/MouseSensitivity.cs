/*
 * Maps the stored mouse sensitivity (0.1 to 1.0) to a 0–1 slider and back. For example, slider 0.5
 * stores 0.55, and a stored 0.55 reads back as 0.5; InputEx then reapplies the value.
 */
using UnityEngine;

public class MouseSensitivity : SliderBase
{
	float maxSensitivity = 1.0f;
	float minSensitivity = 0.1f;
	
	public override float GetSliderValue()
	{
		var sensitivity = PlayerPrefs.GetFloat("Mouse Sensitivity", InputEx.defaultSensitivity);
		var value = (sensitivity - minSensitivity) / (maxSensitivity - minSensitivity);
		
		return value;
	}
	
	public override void OnSliderUpdated(float val)
	{
		var value = Mathf.Clamp01(val);
		
		value = Mathf.Lerp(minSensitivity, maxSensitivity, value);
		
		PlayerPrefs.SetFloat("Mouse Sensitivity", value);
		
		InputEx.SetSensitivity();
	}
}
