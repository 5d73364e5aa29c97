/*
 * A UI button that turns MUIEvents into a visual mode and forwards them to callbacks set by the
 * caller. Subclasses draw each state by overriding UpdateButtonMode, where GetButtonModeName gives
 * the state name. While the button is disabled, DoEvent skips all of its own handling and
 * SetButtonMode forces Disabled. Replace can install a click callback with custom data, or disable
 * the button.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MUIButton : MUIElement
{
	/// <summary>
	/// The payload Replace expects when the keys match. A null callback disables the button
	/// instead.
	/// </summary>
	public class ButtonReplacementData
	{
		public MUICallback callback;

		public object callbackData;

		public ButtonReplacementData(MUICallback callbackIn, object callbackDataIn)
		{
			callback = callbackIn;
			callbackData = callbackDataIn;
		}
	}

	public enum MUIButtonMode
	{
		Normal,
		Hover,
		Active,
		Disabled
	}

	[SerializeField]
	private bool isInDisabledState;

	[SerializeField]
	private bool isToggledOn;

	public bool isToggle;

	private MUICallback clickCallback;

	private MUIDragBeginCallback dragBeginCallback;

	private MUIDragEndCallback dragEndCallback;

	private MUIMouseOverCallback mouseOverCallback;

	private MUIMouseLeaveCallback mouseLeaveCallback;

	private MUICallback doubleClickCallback;

	/// <summary>
	/// Lets the first SetButtonMode call run even when the requested mode equals the default
	/// Normal.
	/// </summary>
	private bool modeIsSet;

	private MUIButtonMode buttonMode;

	public string buttonStyleName = string.Empty;

	/// <summary>
	/// Applies the starting mode so that subclass visuals match the state, which becomes Disabled
	/// if the serialized flag is set.
	/// </summary>
	public void Awake()
	{
		SetButtonMode(MUIButtonMode.Normal);
	}

	public override bool DoEvent(MUIEvent ev)
	{
		if (!isInDisabledState)
		{
			switch (ev)
			{
			case MUIEvent.MouseDown:
				SetButtonMode(MUIButtonMode.Active);
				break;
			case MUIEvent.MouseUp:
				// Touch input has no hover after release, so mobile players go back to Normal.
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
				{
					SetButtonMode(MUIButtonMode.Normal);
				}
				else
				{
					SetButtonMode(MUIButtonMode.Hover);
				}
				break;
			case MUIEvent.MouseOver:
				SetButtonMode(MUIButtonMode.Hover);
				if (mouseOverCallback != null)
				{
					mouseOverCallback(this);
				}
				break;
			case MUIEvent.MouseLeave:
				SetButtonMode(MUIButtonMode.Normal);
				if (mouseLeaveCallback != null)
				{
					mouseLeaveCallback(this);
				}
				break;
			case MUIEvent.Click:
				// The toggle flips before the callback runs, so the callback sees the new GetOn
				// value.
				if (isToggle)
				{
					SetOn(!isToggledOn);
				}
				if (clickCallback != null)
				{
					clickCallback(this);
				}
				break;
			case MUIEvent.DragBegin:
				if (dragBeginCallback != null)
				{
					dragBeginCallback(this);
				}
				break;
			case MUIEvent.DragEnd:
				if (dragEndCallback != null)
				{
					dragEndCallback(this);
				}
				break;
			case MUIEvent.DoubleClick:
				if (doubleClickCallback != null)
				{
					doubleClickCallback(this);
					// A handled double click returns true without calling the base. Every other
					// case returns whatever the base gives.
					return true;
				}
				break;
			}
		}
		return base.DoEvent(ev);
	}

	public virtual void SetButtonMode(MUIButtonMode mode)
	{
		// In play mode, a repeated mode is skipped. In edit mode, every call refreshes the
		// visuals.
		if (Application.isPlaying && mode == buttonMode && modeIsSet)
		{
			return;
		}
		modeIsSet = true;
		if (isInDisabledState)
		{
			mode = MUIButtonMode.Disabled;
		}
		buttonMode = mode;
		UpdateButtonMode();
	}

	protected string GetButtonModeName()
	{
		// Example: a button that is toggled on and in Hover mode gives "ToggledOnHover".
		if (isToggledOn)
		{
			return "ToggledOn" + buttonMode.ToString();
		}
		return buttonMode.ToString();
	}

	protected virtual void UpdateButtonMode()
	{
	}

	public void SetClickCallback(MUICallback callback)
	{
		clickCallback = callback;
	}

	public void SetDoubleClickCallback(MUICallback callback)
	{
		doubleClickCallback = callback;
	}

	public void SetDragBeginCallback(MUIDragBeginCallback callback)
	{
		dragBeginCallback = callback;
	}

	public void SetDragEndCallback(MUIDragEndCallback callback)
	{
		dragEndCallback = callback;
	}

	public void SetMouseOverCallback(MUIMouseOverCallback callback)
	{
		mouseOverCallback = callback;
	}

	public void SetMouseLeaveCallback(MUIMouseLeaveCallback callback)
	{
		mouseLeaveCallback = callback;
	}

	public override void Replace(string keyIn, object replacement)
	{
		base.Replace(keyIn, replacement);
		if (string.Equals(replacementKey, keyIn))
		{
			// When the key matches, replacement must be a ButtonReplacementData or this cast
			// throws.
			ButtonReplacementData buttonReplacementData = (ButtonReplacementData)replacement;
			if (buttonReplacementData.callback != null)
			{
				SetClickCallback(buttonReplacementData.callback);
				SetCustomData(buttonReplacementData.callbackData);
				// The flag is cleared before SetButtonMode, which would otherwise force the
				// Disabled mode.
				isInDisabledState = false;
				SetButtonMode(MUIButtonMode.Normal);
			}
			else
			{
				isInDisabledState = true;
				SetButtonMode(MUIButtonMode.Disabled);
			}
		}
	}

	public void SetOn(bool value)
	{
		isToggledOn = value;
		// UpdateButtonMode is called directly because toggling changes the mode name but not
		// buttonMode, so the same-mode check in SetButtonMode would skip it.
		UpdateButtonMode();
	}

	public bool GetOn()
	{
		return isToggledOn;
	}

	public void SetDisabled(bool value)
	{
		isInDisabledState = value;
		// Re-enabling always goes to Normal, even while the pointer is over the button.
		SetButtonMode(value ? MUIButtonMode.Disabled : MUIButtonMode.Normal);
	}

	public bool GetDisabled()
	{
		return isInDisabledState;
	}
}
