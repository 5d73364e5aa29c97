/*
 * Fetches the player's own Facebook profile during login and stores its id and name in the static
 * myFacebookEntry, which ParseUser reads. An error string, a reply that is not a hashtable or a
 * reply with an error key is reported as a failure to LoginMasterObject; otherwise the step is
 * marked initialized.
 */
using UnityEngine;
using System.Collections;

public class LoginFacebookMe : LoginObject
{
	public static FacebookEntry myFacebookEntry;
	
	public static LoginFacebookMe instance{
		get{
			return Singleton<LoginFacebookMe>.instance;
		}
	}

	public override int GetPriority(){
		return 20;
	}

	protected override IEnumerator LoginCoroutine(){
		Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, RecordSelf);
		LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString("6010"));
	
		yield return 0;
	}


	void RecordSelf(string error, object obj){
		if(error != null){
			GeneratedPlugin.DebugLogError(error.ToString());
			LoginMasterObject.instance.Error();
			return;
		}

		Hashtable result = obj as Hashtable;
		if(result == null){
			GeneratedPlugin.DebugLogError("expecting a hashtable!");
			LoginMasterObject.instance.Error();
			return;
		}
		
		
		if(result.ContainsKey("error")){
		
			GeneratedPlugin.DebugLogError("Got Error!");
		
			LoginMasterObject.instance.Error();
			return;
		}
		
		// myFacebookEntry is created only here, after every check has passed, so it stays null for
		// guests and failed requests.
		myFacebookEntry = new FacebookEntry();
		myFacebookEntry.id = result["id"].ToString();
		myFacebookEntry.name = result["name"].ToString();
		
		
		GeneratedPlugin.DebugLog("got me:" + myFacebookEntry.name + " " + myFacebookEntry.id);
		
		loginInitialized = true;
	}
}
