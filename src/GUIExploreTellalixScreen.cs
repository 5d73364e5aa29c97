/*
 * When enabled, this screen logs an analytics view and, if a persistent screen exists, sets a
 * localized title on it. Its back button hides it and shows the landing screen.
 */
using UnityEngine;
public class GUIExploreTellalixScreen : GUIScreenBase
{
	
	public static GUIExploreTellalixScreen instance
	{
		get { return DisabledSingleton<GUIExploreTellalixScreen>.instance; }
	}
	
	public override void OnScreenEnabled( bool on )
	{
		if ( on )
		{
			Analytics.Screen( "Explore Tellalix" );
			
			if ( GUIPersistentScreen.instance != null )
			{
				GUIPersistentScreen.instance.ChangeScreen(Util.GetLocalizedString((ManagedEntryRef)"GUI_ELEMENT_NAME_35"), this) ;
			}
		}
	}

	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled( false ) ;
		GUILandingScreen.instance.SetEnabled( true ) ;
	}
}
