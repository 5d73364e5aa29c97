/*
 * Posts to Twitter and Facebook from static entry points. Twitter posting keeps the message and
 * the success-dialog choice in statics, then chains plugin events: initialize, show login, post.
 * Each handler detaches what it no longer needs, so repeated posts do not stack handlers. Facebook
 * posting stores the dialog parameters in a static and starts a login if the session is not valid.
 * A coroutine on the singleton waits for login before showing the publish dialog.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

public class SocialManager : Saveable
{
	public static SocialManager instance {
		get {
			return Singleton<SocialManager>.instance;
		}
	}
	
    static bool useTwitterSuccessDialog = true;
	
	static bool showingStatus = false;
    static string twitterMessage = string.Empty;
    
    public static void PostToTwitter(string message)
    {
    	PostToTwitter(message, true);
	}
    
    public static void PostToTwitter(string message, bool useSuccessDialog)
    {
		// When offline, only a notice is shown and the stored message and flag keep their previous
		// values.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(ConstantManagedEntries.noInternetDialogMessageText), Util.GetLocalizedString(ConstantManagedEntries.noInternetDialogMessageTitle), null);
		}
		else {
	        useTwitterSuccessDialog = useSuccessDialog;
	        twitterMessage = message;
	        TwitterPostConfirmed(null);
		}
    }
    
    static void TwitterPostConfirmed (MUIElement elem)
    {
        // If not logged in, the plugin is initialized and the post waits for its initialized
        // event; otherwise it posts right away.
        if (TwitterAndroid.isLoggedIn() == false) {
            TwitterAndroid.init(MasterObject.build.twitterConsumerKey, MasterObject.build.twitterConsumerSecret);
            TwitterAndroidManager.twitterInitializedEvent += twitterInitializedEvent;
        }
        else {
            TwitterPost();
        }
    }
	
    static void TwitterPost()
    {
        // Checks login again; when not logged in, nothing is posted. Success and failure handlers
        // are attached for each post and removed by whichever one fires.
        if (TwitterAndroid.isLoggedIn()) {
            TwitterAndroidManager.requestSucceededEvent += TwitterPostSuccessful;
            TwitterAndroidManager.requestFailedEvent += TwitterPostFailed;
            TwitterAndroid.postUpdate( twitterMessage );
        }
    }
    
    static void TwitterPostAgain (MUIElement elem)
    {
        TwitterPostConfirmed(null);
    }
    
    static void TwitterLogInAgain (MUIElement elem)
    {
        // Uses the one-argument overload, so a retry always shows the success dialog even if the
        // first call passed false.
        PostToTwitter(twitterMessage);
    }
    
    static void twitterInitializedEvent() 
    {
        // Detaches itself so each initialization shows the login dialog once.
        TwitterAndroidManager.twitterInitializedEvent -= twitterInitializedEvent;
        TwitterAndroidManager.loginDidSucceedEvent += TwitterLoginSuccessful;
        TwitterAndroidManager.loginDidFailEvent += TwitterLoginFailed;
        
        TwitterAndroid.showLoginDialog();
    }
    
    
    static void TwitterLoginSuccessful( string username ) 
    {
        // Both login handlers detach on either outcome, so a later login attempt starts with none
        // attached.
        TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSuccessful;
        TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
        GeneratedPlugin.DebugLog("TwitterLoginSuccessful " + username);
        TwitterPost();
    }
    
    
    static void TwitterLoginFailed( string error ) 
    {
        TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSuccessful;
        TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
        GeneratedPlugin.DebugLog("TwitterLoginFailed: " + error);
        
        // Retry restarts from PostToTwitter with the stored message; cancel only logs.
        DialogManager.instance.DoTwoButtonDialog(
			Util.GetLocalizedString(ConstantManagedEntries.loginFailedMessageText),
			Util.GetLocalizedString(ConstantManagedEntries.loginFailedMessageTitle),
			TwitterLogInAgain,
			Util.GetLocalizedString(ConstantManagedEntries.retry),
			TwitterPostCanceled,
			Util.GetLocalizedString(ConstantManagedEntries.cancel)
		);
    }
    
    
    static void TwitterPostCanceled( MUIElement element ) 
    {
        GeneratedPlugin.DebugLog("TwitterPostCanceled");
    }
    
    
    static void TwitterPostSuccessful( object response )
    {
        TwitterAndroidManager.requestSucceededEvent -= TwitterPostSuccessful;
        TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;
        GeneratedPlugin.DebugLog("TwitterPostSuccessful");
        
        // Holds the choice from the latest PostToTwitter call.
        if (useTwitterSuccessDialog) {
            DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(ConstantManagedEntries.statusUpdatedMessageText), 
				Util.GetLocalizedString(ConstantManagedEntries.statusUpdatedMessageTitle), null);
        }
        
    }
    
    
    static void TwitterPostFailed( string error )
    {
        TwitterAndroidManager.requestSucceededEvent -= TwitterPostSuccessful;
        TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;
		
		// Appends the plugin's error text below the localized message.
		DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(ConstantManagedEntries.fialedToUpdateStatusMessageText) + "\n\n" + error,
			Util.GetLocalizedString(ConstantManagedEntries.fialedToUpdateStatusMessageTitle), null);
    }
    
    #region Facebook
    
    /// <summary>
    /// Shared by the static entry points and the coroutine. Each new post overwrites it, so the
    /// coroutine uses the latest parameters once login finishes.
    /// </summary>
    static Dictionary<string, string> facebookPostParams = null;
    
    static void PostToFacebook()
    {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(ConstantManagedEntries.noInternetDialogMessageText), Util.GetLocalizedString(ConstantManagedEntries.noInternetDialogMessageTitle), null);
			return;
		}
	
		// Starts a login only when the session is invalid; either way, the coroutine waits on
		// loginInitialized.
		if (!DALVEROFacebookBinding.isSessionValid()) {
			LoginMasterObject.instance.Init();
		}
		
		// When the singleton is null, nothing is posted.
		if (instance != null) {
			instance.StartCoroutine(instance.PublishFacebookPost());
		}
	}
	
	IEnumerator PublishFacebookPost()
	{
		// wait for a login
		while (LoginMasterObject.instance.loginInitialized == false) {
			yield return 0;
		}
	
		// Guests, and a null parameter set, post nothing.
		if (facebookPostParams != null && !LoginMasterObject.instance.guest) {
	    	FacebookAndroid.showDialog( "stream.publish", facebookPostParams );
		}
	}
    
    public static void PostToMyWall(string description, string link, string linkName, string linkToImage, string caption)
    {
        // Builds the publish dialog fields from the arguments, each key added once.
        var parameters = new Dictionary<string, string>();
        parameters.Add("link", link);
        parameters.Add("picture", linkToImage);
        parameters.Add("name", linkName);
        parameters.Add("caption", caption);
        parameters.Add("description", description);
        facebookPostParams = parameters;
        
        PostToFacebook();
    }
    
    public static void PostToFriendsWall(string description, string link, string linkName, string linkToImage, string caption, string id)
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("link", link);
        parameters.Add("name", linkName);
        parameters.Add("picture", linkToImage);
        parameters.Add("caption", caption);
        parameters.Add("description", description);
        // Same fields as PostToMyWall, plus target_id set to the given id.
        parameters.Add("target_id", id);
        facebookPostParams = parameters;
        
        PostToFacebook();
    }
    #endregion
}
