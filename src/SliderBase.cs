using UnityEngine;

/// <summary>
/// Ties a setting to the MUISlider on the same object: the slider starts at GetSliderValue and
/// each move of it is passed to OnSliderUpdated as 0 to 1.
/// </summary>
public class SliderBase : MonoBehaviour
{
	void Start()
	{
		MUISlider slider = GetComponent<MUISlider>();
		if (slider == null)
		{
			GeneratedPlugin.DebugLogError(name + " needs a MUISlider");
			return;
		}
		slider.SetScrollValue(GetSliderValue());
		slider.SetSlidingCallback(delegate(MUIElement element) { OnSliderUpdated(slider.GetScrollValue()); });
	}

	public virtual float GetSliderValue()
	{
		return 0f;
	}

	public virtual void OnSliderUpdated(float val)
	{
	}
}
