/*
 * Runs the Facebook login step of the login sequence and defines FacebookEntry, a name-and-id
 * record whose icon setter refreshes a bound UI element. LoginCoroutine does one of three things:
 * it skips Facebook on a first run, accepts an existing session, or asks the player before calling
 * the binding's login. Success and failure arrive through FacebookManager events, which are hooked
 * before each attempt and unhooked when either one fires. loginInitialized is set on success, on a
 * valid session or when the app id is missing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;

// this just encapulates a name (which we assume is unique) with an id and an optional icon
public class FacebookEntry{
	public string name = String.Empty;
	public string id = String.Empty;
	
	private Texture2D _icon;
	public Texture2D icon{
		get{
			return _icon;
		}
		set{
			// The replacement runs only when the texture actually changes and a UI element is
			// bound.
			if(value != _icon){
				_icon = value;
				
				if(uiIconElement != null){
					Util.DoReplacements(uiIconElement, "icon", _icon);
				}
			}
		}
	}
	
	public Transform uiIconElement;
}



public class LoginFacebook : LoginObject
{
	public string loginDialogName;
	public bool skipFirstTime = false;
	
	internal bool skipGuestChoice = false;
	
	bool tryingToLogin = false; // once done, dont try to login more than once
	bool isFirstTime = true;

	public static LoginFacebook instance{
		get{
			return Singleton<LoginFacebook>.instance;
		}
	}

	public override int GetPriority(){
		return 10;
	}

	public void Login(){
		ResetLogin();
		StartCoroutine(LoginCoroutine());
	}
	
	protected override IEnumerator LoginCoroutine(){
		// When skipFirstTime is set and this is a first run, the step is marked failed and
		// Facebook is not used.
		if(skipFirstTime && DayCounter.instance.firstTime){
			failed = true;
			yield return 0;
		}
		else{
			if(MasterObject.build.FacebookAppID == null){
				GeneratedPlugin.DebugLogError("FacebookAppID is null");
				loginInitialized = true;
			}
			if(MasterObject.build.FacebookAppID != null){
				DALVEROFacebookBinding.init(MasterObject.build.FacebookAppID);
				if(!DALVEROFacebookBinding.isSessionValid()){
					// The choice dialog appears only on a first attempt. Later attempts, or one
					// where the player already chose to connect, call the login directly; cancel
					// leads to the guest confirmation.
					if(!tryingToLogin && !skipGuestChoice && isFirstTime){
						isFirstTime = false;
						Dictionary<string, object> data = new Dictionary<string,object>(){
							{"ok_button", new MUIButton.ButtonReplacementData(AttemptToLoginDialog, null)},
							{"cancel_button", new MUIButton.ButtonReplacementData(LoginMasterObject.instance.GuestConfirmDialog, null)}
						};
						LoginMasterObject.instance.DoDialog(loginDialogName, data);
						yield return 0; // wait for a response from the player about whether to connect or not.
					}
					else{
						AttemptToLoginDialog(null);
					}
				}
				else{
					loginInitialized = true;
				}
			}
		}
	}
	
	public override void ResetLogin(){
		tryingToLogin = false;
	}
	
	// called when YES is pressed
	void AttemptToLoginDialog(MUIElement unused)
	{
		skipGuestChoice = false;
		tryingToLogin = true;

		DALVEROFacebookBinding.login();
		LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString("6010"));

		// Removing each handler before adding it keeps a single subscription, even if this method
		// runs several times.
		FacebookManager.loginSucceededEvent -= LoginSuccessful;
		FacebookManager.loginSucceededEvent += LoginSuccessful;

		FacebookManager.loginFailedEvent -= LoginFailed;
		FacebookManager.loginFailedEvent += LoginFailed;
	}


	void LoginSuccessful()
	{
		FacebookManager.loginSucceededEvent -= LoginSuccessful;
		FacebookManager.loginFailedEvent -= LoginFailed;

		loginInitialized = true;
	}

	void LoginFailed(string error)
	{
		tryingToLogin = false; // I got nothing.
		// Resetting both flags makes the next LoginCoroutine show the choice dialog again.
		isFirstTime = true; // keep trying the whole process.
		FacebookManager.loginSucceededEvent -= LoginSuccessful;
		FacebookManager.loginFailedEvent -= LoginFailed;

		GeneratedPlugin.DebugLogError(error);
		LoginMasterObject.instance.Error();
	}
}
