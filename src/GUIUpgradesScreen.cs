/*
 * Upgrades screen. Enabling it logs an analytics view and reports its localized title to the
 * persistent bar; back, forwarded by the bar, disables it and re-enables the main menu.
 */
using UnityEngine;

public class GUIUpgradesScreen : GUIScreenBase
{
	//-----------------------------------------------------------------------------
	
	public static GUIUpgradesScreen instance { get { return DisabledSingleton<GUIUpgradesScreen>.instance; } }
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			Analytics.Screen("Upgrades");
			if (GUIPersistentScreen.instance != null)
			{
				GUIPersistentScreen.instance.ChangeScreen( Util.GetLocalizedString(1591935403), this);
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled(false);
		GUIMainMenuScreen.instance.SetEnabled(true);
	}
	
	//-----------------------------------------------------------------------------
}
