/*
 * Snowboard trick selection screen. Enabling it logs an analytics view and reports its localized
 * title to the persistent bar. Its back handler, which the bar forwards to, swaps back to the main
 * menu.
 */
using UnityEngine;

public class GUISnowboardTrickSelectScreen : GUIScreenBase
{
	//-----------------------------------------------------------------------------
	
	public static GUISnowboardTrickSelectScreen instance { get { return DisabledSingleton<GUISnowboardTrickSelectScreen>.instance; } }
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			Analytics.Screen("Snowboard Trick Select");
			if (GUIPersistentScreen.instance != null)
			{
				GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(1600569659), this);
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnBtnBackClicked( MUIElement elem )
	{
		// Disables itself before enabling the main menu.
		SetEnabled(false);
		GUIMainMenuScreen.instance.SetEnabled(true);
	}
	
	//-----------------------------------------------------------------------------
}
