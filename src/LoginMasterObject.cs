/*
 * Runs every LoginObject found on this object and its children one at a time, in ascending
 * priority, and owns the single dialog they share. InitCoroutine starts each step with ResetLogin
 * and LoginInit, then polls once per frame until the step sets loginInitialized or a failure flag
 * is raised. Any failure ends the chain and the game starts as a guest. Steps report problems
 * through Error, which restarts the step on the first two errors and on the third shows a
 * retry-or-guest dialog. Resuming from pause reruns the chain if it never finished, or if a
 * logged-in session is over an hour old.
 */
using System;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class LoginMasterObject : MonoBehaviour {
	/// <summary>
	/// The step being run; Error, the dialog callbacks and UpdateCurrentLogin all act on it.
	/// </summary>
	private LoginObject currentLoginObject;
	
	public string guestDialogName; //guest confirm
	public string statusDialogName; //status
	public string loadingDialogName; //loading bar
	
	internal bool loginInitialized = false;
	internal bool startedInit = false;
	internal bool failed = false;
	
	/// <summary>
	/// Stays true until a chain run completes with no failure.
	/// </summary>
	internal bool guest = true;
	
	public float timeOut = 8.0f;
	DateTime loginTime;
	float statusDialogTimer = 0.0f;
	
	/// <summary>
	/// Handle of the one dialog this object keeps open; each new dialog closes the previous one
	/// first.
	/// </summary>
	int dialogHandle = 0;
	bool doingStatusDialog = false;
	
	bool errored = false;
	/// <summary>
	/// Errors within the current step; it is reset when a step starts and when the player picks
	/// retry.
	/// </summary>
	int errorCount = 0;
	
    public static LoginMasterObject instance
    {
        get { return Singleton<LoginMasterObject>.instance; }
    }
	
	public void Init()
	{
		startedInit = true;
		// Started by name so that StopCoroutine("InitCoroutine") on pause can stop it.
		StartCoroutine("InitCoroutine");
	}

	IEnumerator InitCoroutine()
	{
		loginInitialized = false;
		failed = false;
		
		Component[] loginComponents = GetComponentsInChildren(typeof(LoginObject));

		if(loginComponents != null)
		{
			List<LoginObject> loginObjects = new List<LoginObject>();
			
			for(int i = 0; i < loginComponents.Length; ++i)
			{
				loginObjects.Add((LoginObject)loginComponents[i]);
			}
			
			// Lower priority runs first, for example GameCenter and Twitter at 5, then
			// FacebookToParse at 60, save data at 70 and friends at 80.
			loginObjects.Sort(LoginObject.SortByPriority);
			
			GeneratedPlugin.DebugLog("loginObjects.Count: "+loginObjects.Count);
			
			for(int i = 0; i < loginObjects.Count; ++i)
			{
				currentLoginObject = loginObjects[i];
				errorCount = 0;
				
				currentLoginObject.ResetLogin();
				currentLoginObject.LoginInit();
				
				// failed can be raised by the step itself or by CancelLoginCallback from the guest
				// dialog.
				while(currentLoginObject.loginInitialized == false)
				{
					UpdateCurrentLogin();
					
					if(currentLoginObject.failed == true)
					{
						failed = true;
					}
					
					if(failed == true)
					{
						break;
					}
					
					yield return 0;
				}
				
				//get out of dialog state - not doing status dialog
				doingStatusDialog = false;
				statusDialogTimer = 0.0f;
				// Closing here keeps one step's status dialog from staying on screen under the
				// next step.
				DialogManager.instance.CloseDialog(dialogHandle);
				
				if(failed == true)
				{
					break;
				}
			}
		}
		
		// Guest mode is exactly the failed outcome; for example, pressing cancel in the guest
		// dialog gives guest = true.
		guest = failed;
					
		if(guest == true)
		{
			GeneratedPlugin.DebugLog("starting game in guest mode");
		}
		else
		{
			GeneratedPlugin.DebugLog("starting game logged in");
		}
		
		//save time
		loginTime = System.DateTime.Now;
		loginInitialized = true;
	}

	void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			//if we went more than an hour and we were logged in
			DateTime nowTime = System.DateTime.Now;
			TimeSpan diff = nowTime.Subtract(loginTime);
			
			// For example, a session logged in 90 minutes ago reruns the chain, while a guest
			// session resumes as is. A chain stopped by an earlier pause also reruns, because
			// loginInitialized is still false.
			if(loginInitialized == false || ( guest == false && diff.TotalMinutes > 60 ) )
			{
				//restart login
				
				if(startedInit == true)
				{
					StartCoroutine("InitCoroutine");
				}
			}
			else
			{
				if(guest == true)
				{
					GeneratedPlugin.DebugLog("resuming from guest mode");
				}
			}
		}
		else
		{
			// Pausing stops the chain, and each LoginObject's own OnApplicationPause kills its
			// step coroutine.
			StopCoroutine("InitCoroutine");
		}
	}
	
	public void DoStatusDialog(string message)
	{
		DoStatusDialog(message, false);
	}
	
	public void DoStatusDialog(string message, bool showProgressBar)
	{
		statusDialogTimer = 0.0f;
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		if(!string.IsNullOrEmpty(message))
		{
			data.Add("message", message);
		}
			
		// Any earlier dialog is closed before the new one replaces the stored handle.
		DialogManager.instance.CloseDialog(dialogHandle);
		
		if(showProgressBar == true)
		{
			dialogHandle = DialogManager.instance.DoDialog(instance.loadingDialogName, data);
		}
		else
		{
			dialogHandle = DialogManager.instance.DoDialog(instance.statusDialogName, data);
		}

		doingStatusDialog = true;
	}
	
	public void UpdateLoadingBar(float pct)
	{
		DialogManager.instance.UpdateLoadingBar(dialogHandle, pct);
	}

	void UpdateCurrentLogin()
	{		
		// errored is set by the third Error; the step's coroutine is stopped on the next poll so
		// nothing runs while the player chooses.
		if(errored)
		{
			currentLoginObject.Kill();
			errored = false;
		}

		statusDialogTimer += Time.deltaTime;
	}
	
	public void Error()
	{
		doingStatusDialog = false;
		DialogManager.instance.CloseDialog(dialogHandle);
		
		errorCount++;
		
		// The first and second errors restart the step directly; the third shows the
		// retry-or-guest dialog instead.
		if(errorCount >= 3)
		{
			errored = true;
			dialogHandle = DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(StaticTextAsset.ConnectionError),
													  Util.GetLocalizedString(StaticTextAsset.ConnectionErrorTitle),
													  new MUICallback(ContinueCallback),
													  Util.GetLocalizedString(StaticTextAsset.OkRetry),
													  new MUICallback(GuestConfirmDialog),
													  Util.GetLocalizedString(StaticTextAsset.GoAsGuest) );
		}
		else
		{
			currentLoginObject.LoginInit();
		}
	}
	
	private void ContinueCallback(MUIElement unused)
	{
		DialogManager.instance.CloseDialog(dialogHandle);
		currentLoginObject.LoginInit();
		// Resetting the count gives the step three more errors before the dialog reappears.
		errorCount = 0;
	}
	
	public void GuestConfirmDialog(MUIElement unused)
	{
		GeneratedPlugin.DebugLog("GuestConfirmDialog");
		// In the guest dialog, OK returns to a retry through ContinueCallback, and cancel confirms
		// guest mode.
		currentLoginObject.Kill();
		
		//close last dialog
		DialogManager.instance.CloseDialog(dialogHandle);
		
		Dictionary<string, object> data = new Dictionary<string, object>()
		{ 
			{ "ok_button", new MUIButton.ButtonReplacementData( new MUICallback( ContinueCallback ), null ) }, //ok button
			{ "cancel_button", new MUIButton.ButtonReplacementData( new MUICallback( CancelLoginCallback ), null ) } //cancel button
		};
		
		dialogHandle = DialogManager.instance.DoDialog(instance.guestDialogName, data);
	}
	
	private void CancelLoginCallback( MUIElement unused)
	{
		// InitCoroutine sees this on its next poll and ends the chain in guest mode.
		failed = true;
	}
	
	public void DoDialog(string prefabName, Dictionary<string, object> data)
	{
		DialogManager.instance.CloseDialog(dialogHandle);
		
		dialogHandle = DialogManager.instance.DoDialog(prefabName, data);
	}
	
	public void CloseDialog()
	{
		DialogManager.instance.CloseDialog(dialogHandle);
	}
}
