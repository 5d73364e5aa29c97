using UnityEngine;

/// <summary>
/// Options slider for the sound effects volume, kept in PlayerPrefs; SoundManager plays at this
/// volume.
/// </summary>
public class SliderSFX : SliderBase
{
	public static float volume
	{
		get { return PlayerPrefs.GetFloat("SFXVolume", 1f); }
		set { PlayerPrefs.SetFloat("SFXVolume", Mathf.Clamp01(value)); }
	}

	public override float GetSliderValue()
	{
		return volume;
	}

	public override void OnSliderUpdated(float val)
	{
		volume = val;
	}
}
