using UnityEngine;

/// <summary>
/// Options slider for the music volume, kept in PlayerPrefs; MusicManager plays at this volume.
/// </summary>
public class SliderMusic : SliderBase
{
	public static float volume
	{
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set { PlayerPrefs.SetFloat("MusicVolume", Mathf.Clamp01(value)); }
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
