/*
 * When shown, this trick select screen logs an analytics view and puts its localized title in the
 * persistent header; back hides it and shows the main menu.
 */
using UnityEngine;

public class GUISkiTrickSelectScreen : GUIScreenBase
{
	//-----------------------------------------------------------------------------
	
	public static GUISkiTrickSelectScreen instance { get { return DisabledSingleton<GUISkiTrickSelectScreen>.instance; } }
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			Analytics.Screen("Ski Trick Select");
			// The header may not exist yet, so the title is set only when it does.
			if (GUIPersistentScreen.instance != null)
			{
				// The header ignores this call before all screens are initialised or when this
				// screen is already current.
				GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(618235548), this );
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnBtnBackClicked( MUIElement elem )
	{
		// Back always goes to the main menu.
		SetEnabled(false);
		GUIMainMenuScreen.instance.SetEnabled(true);
	}
	
	//-----------------------------------------------------------------------------
	
}
