/*
 * Keeps a persistent top bar over the menu screens. It shows the current screen's title, the coin
 * total and an inbox message count, and routes the bar's back, inbox, store and social buttons.
 * Each menu screen reports itself through ChangeScreen when enabled. That call records which
 * screen is current and, on entering the inbox or the real-currency store, which screen to return
 * to. Back clicks close the inbox or store by re-enabling that recorded screen, and otherwise pass
 * to the current screen's own back handler. Coin text is refreshed on enable, and then by a
 * CurrencyUpdated subscription that is held only while this bar is enabled.
 */
using UnityEngine;
using System;

public class GUIPersistentScreen : GUIScreenBase
{
	public BitmapTextRenderer text_title = null;
	public BitmapTextRenderer text_messageCount = null;
	public Transform text_cash = null;

	public MUIButton button_cash = null;
	public MUIButton button_back = null;
	public MUIButton button_inbox = null;
	public MUIButton button_facebook = null;
	public MUIButton button_twitter = null;
	public MUIButton button_gamecenter = null;
	public MUIButton button_gift = null;

	/// <summary>
	/// Screen last passed to ChangeScreen. It is compared by reference against the screen
	/// singletons to choose back behavior and which buttons are visible.
	/// </summary>
	private GUIScreenBase curScreen = null;
	/// <summary>
	/// Screen that was current when the inbox was entered. It is set once per visit and cleared by
	/// ToggleInbox(false), which re-enables it.
	/// </summary>
	private GUIScreenBase prevInboxScreen = null;
	/// <summary>
	/// Same return target for the real-currency store, cleared by ToggleRealCurrencyStore(false).
	/// </summary>
	private GUIScreenBase prevCashScreen = null;
	private string prevInboxTitle = string.Empty;
	private string prevCashTitle = string.Empty;
	private string curTitle = string.Empty;

	private bool socialButtonsEnabled = false;
	private int messageCount = 0;

	//-----------------------------------------------------------------------------

	public static GUIPersistentScreen instance { get { return DisabledSingleton<GUIPersistentScreen>.instance; } }

	//-----------------------------------------------------------------------------

	protected void Start ()
	{
		// Callbacks are wired in Start, so every button field must be assigned in the scene before
		// this runs; a missing one throws here.
		button_cash.SetClickCallback( new MUICallback(OnBtnCashClicked) );
		button_inbox.SetClickCallback( new MUICallback(OnBtnInboxClicked) );
		button_back.SetClickCallback( new MUICallback(OnBtnBackClicked) );
		button_gamecenter.SetClickCallback( new MUICallback(OnBtnGameCenterClicked) );
		button_gift.SetClickCallback( new MUICallback(OnBtnGiftClicked) );
		button_facebook.SetClickCallback( new MUICallback(OnBtnFacebookClicked) );
		button_twitter.SetClickCallback( new MUICallback(OnBtnTwitterClicked) );
	}
	//-----------------------------------------------------------------------------
	
	private void ToggleSocialButtons( bool on )
	{
		socialButtonsEnabled = on;
		
		Util.SetActive( button_inbox.gameObject, on);
		Util.SetActive( button_twitter.gameObject, on );
		Util.SetActive( button_facebook.gameObject, on );
		// Game center and gift buttons are hidden whatever the flag is; only inbox, Twitter and
		// Facebook follow it.
		Util.SetActive( button_gamecenter.gameObject, false);
		Util.SetActive( button_gift.gameObject, false);
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnGiftClicked( MUIElement elem )
	{
		AnalyticsManager.GlobalEvent("GiftGameClicked.PersistentMenu");
		// Hands the gift link from the synced build settings to Application.OpenURL, which opens
		// it outside the app.
		Application.OpenURL(MasterObject.synchedBuild.giftURL);
	}

	//-----------------------------------------------------------------------------
	
	private void OnBtnGameCenterClicked( MUIElement elem )
	{
	}
	
	//-----------------------------------------------------------------------------

	private void OnBtnFacebookClicked( MUIElement elem )
	{
		AnalyticsManager.GlobalEvent("Social.PersistentMenu", "Facebook");
		// Posts a fixed promotional message with the Android store link from the synced build
		// settings to the player's own Facebook wall.
		SocialManager.PostToMyWall("Download on mobile devices from Google Play.", MasterObject.synchedBuild.socialLinkURL_android, "TELLALIX Snow", "http://i.imgur.com/Xi8Nq.jpg", "Check out this great, mobile skiing/snowboarding game! Console quality on the go!");
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnTwitterClicked( MUIElement elem )
	{
		AnalyticsManager.GlobalEvent("Social.PersistentMenu", "Twitter");
		SocialManager.PostToTwitter( "Check out this awesome new mobile skiing/snowboarding game #TELLALIXSnowGame! " + MasterObject.synchedBuild.socialLinkURL_android);
	}

	//-----------------------------------------------------------------------------
	
	public void SetMessageCount( int count )
	{
		messageCount = count;
		// The count label is optional; when it is unassigned, only the stored count changes.
		if (text_messageCount != null)
		{
			text_messageCount.SetText( count.ToString() );
		}
		
		ChangeScreen( text_title.text, curScreen );
	}
	
	//-----------------------------------------------------------------------------
	
	public void ChangeScreen( string title, GUIScreenBase screen)
	{
		if (!GUIManager.areScreensInitialized) // don't do this when the screens haven't all be instatiated yet as we'll potentially wipe out prevScreen prematurely
		{
			return;
		}
	
		// Reporting the screen that is already current is ignored, so repeated OnScreenEnabled
		// calls leave the saved return targets untouched.
		if (curScreen == screen)
		{
			return;
		}
		
		if (screen == GUIInboxScreen.instance)
		{
			// Suppose the store was opened from the inbox and ExitCashStore then reports the inbox
			// again. prevInboxScreen is still set at that point, so it keeps pointing at the
			// screen from before the inbox.
			if (prevInboxScreen == null) // false when coming back
			{
				prevInboxScreen = curScreen;
				prevInboxTitle = curTitle;
			}
		}
		else if (screen == GUIRealCurrencyStoreScreen.instance)
		{
			if (prevCashScreen == null)
			{
				prevCashScreen = curScreen;
				prevCashTitle = curTitle;
			}
		}

		text_title.SetText( title );
		// Social buttons show only on the landing and main menu screens; reporting the stats
		// screen, for example, hides inbox, Twitter and Facebook.
		ToggleSocialButtons( screen == GUILandingScreen.instance || screen == GUIMainMenuScreen.instance );
		curScreen = screen;
		curTitle = title;
		
		UpdateBackButton();
	}
	
	//-----------------------------------------------------------------------------
	
	private void UpdateBackButton()
	{
		// Back is hidden when no screen has been reported yet, and on the landing screen.
		Util.SetActive( button_back.gameObject, curScreen != null && curScreen != GUILandingScreen.instance ); 
	}
	
	//-----------------------------------------------------------------------------
	
	public void ExitInbox()
	{
		// Restores the title and screen saved on inbox entry; those saved fields are cleared only
		// by ToggleInbox(false).
		ChangeScreen( prevInboxTitle, prevInboxScreen );
	}
	
	//-----------------------------------------------------------------------------
	
	public void ExitCashStore()
	{
		ChangeScreen( prevCashTitle, prevCashScreen );
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnScreenEnabled( bool on )
	{
		// Coin text is refreshed on both enable and disable. The handler is added on enable and
		// removed on disable so the two stay paired.
		CurrencyUpdated();
		if (on)
		{
			SimpleInventoryManager.CurrencyUpdated += CurrencyUpdated;
			
			if (InboxManager.instance != null)
			{
				// Pulls the current message count only when the inbox manager exists.
				SetMessageCount( InboxManager.instance.GetMessageCount() );
			}
			
			Util.SetActive( button_gamecenter.gameObject, false );
			Util.SetActive( button_gift.gameObject, false );

			ChangeScreen( text_title.text, curScreen );
			UpdateBackButton();
		}
		else
		{
			SimpleInventoryManager.CurrencyUpdated -= CurrencyUpdated;
		}
	}
	
	//-----------------------------------------------------------------------------
	
	public override void OnBtnBackClicked( MUIElement elem )
	{
		// The store and inbox are closed here directly rather than through their own back
		// handlers; any other current screen handles back itself.
		if (curScreen == GUIRealCurrencyStoreScreen.instance)
		{
			ToggleRealCurrencyStore(false);
		}
		else if (curScreen == GUIInboxScreen.instance)
		{
			ToggleInbox(false);
		}
		else if (curScreen != null)
		{
			curScreen.OnBtnBackClicked(elem);
		}
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnInboxClicked( MUIElement elem )
	{
		// Opens the inbox when its object is inactive and closes it otherwise.
		ToggleInbox(!GUIInboxScreen.instance.gameObject.active);
	}
	
	//-----------------------------------------------------------------------------
	
	private void ToggleInbox( bool on )
	{
		if (on)
		{
			if (curScreen != null)
			{
				curScreen.SetEnabled(false);
			}
		}
		else
		{
			// Closing requires prevInboxScreen to have been recorded by ChangeScreen when the
			// inbox opened, since it is used here without a null check.
			prevInboxScreen.SetEnabled(true);
			prevInboxScreen = null;
			prevInboxTitle = string.Empty;
		}
		
		GUIInboxScreen.instance.SetEnabled(on);
	}
	
	//-----------------------------------------------------------------------------
	
	private void OnBtnCashClicked( MUIElement elem )
	{
		ToggleRealCurrencyStore(!GUIRealCurrencyStoreScreen.instance.gameObject.active);
	}
	
	//-----------------------------------------------------------------------------
	
	public void ToggleRealCurrencyStore( bool on )
	{
		if (on)
		{
			if (curScreen != null)
			{
				// The store's OnScreenEnabled then calls ChangeScreen before curScreen is
				// replaced, so the screen disabled here becomes prevCashScreen.
				curScreen.SetEnabled(false);
			}
		}
		else
		{
			// The saved screen is re-enabled before the store is disabled. For the screens shown
			// here, its OnScreenEnabled reports it back through ChangeScreen, which restores the
			// title and the back button.
			prevCashScreen.SetEnabled(true);
			prevCashScreen = null;
			prevCashTitle = string.Empty;
		}
		
		GUIRealCurrencyStoreScreen.instance.SetEnabled(on);
	}
	
	//-----------------------------------------------------------------------------
	
	private void CurrencyUpdated()
	{
		// Writes the Coins stat into the text_cash transform.
		StatManager.RefreshStat( Stat.Coins, text_cash );
	}

	//-----------------------------------------------------------------------------
}
