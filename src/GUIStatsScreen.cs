/*
 * Stats screen. On enable it writes the multiplier and version stats into its two text transforms
 * with label prefixes, reports its title to the persistent bar and logs an analytics view. Back
 * returns to the landing screen, where the bar hides its back button.
 */
using UnityEngine;
using System;

public class GUIStatsScreen : GUIScreenBase
{
	public Transform multiplierText;
	public Transform versionText;
	
	//-----------------------------------------------------------------------------
	
	internal static GUIStatsScreen instance
	{
		get
		{
			return DisabledSingleton<GUIStatsScreen>.instance;
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			StatManager.RefreshStat( Stat.Multiplier, multiplierText.transform, "Multiplier: ");
			
			StatManager.RefreshStat( Stat.Version, versionText.transform, "Version: ");
			
			if (GUIPersistentScreen.instance != null)
			{
				GUIPersistentScreen.instance.ChangeScreen( Util.GetLocalizedString(1501539595), this);
			}

			Analytics.Screen("Stats");
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled(false);
		GUILandingScreen.instance.SetEnabled(true);
	}
	
	//-----------------------------------------------------------------------------

	
}
