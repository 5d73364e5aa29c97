/*
 * Real-currency store screen. On enable it logs an analytics screen view and reports itself with
 * its localized title to the persistent bar, which records the screen to return to. Back disables
 * it and asks the bar to restore that screen.
 */
using UnityEngine;

public class GUIRealCurrencyStoreScreen : GUIScreenBase
{
	//-----------------------------------------------------------------------------

	public static GUIRealCurrencyStoreScreen instance { get { return DisabledSingleton<GUIRealCurrencyStoreScreen>.instance; } }

	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		if (on)
		{
			Analytics.Screen("Real Currency Store");
			if (GUIPersistentScreen.instance != null)
			{
				GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString(393513013), this );
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled(false);
		GUIPersistentScreen.instance.ExitCashStore();
	}
	
	//-----------------------------------------------------------------------------
}
