/*
 * Login step at priority 5 that completes at once; both authentication callbacks also only mark it
 * done, so a failed authentication never stops the chain.
 */
using UnityEngine;

using System.Collections;

public class LoginGameCenter : LoginObject {
	
	public static LoginGameCenter instance
	{
		get { return Singleton<LoginGameCenter>.instance; }
	}
	
	public override int GetPriority()
	{
		return 5;
	}

	protected override IEnumerator LoginCoroutine()
	{
		loginInitialized = true;
		yield return 0;
	}
		
	void PlayerAuthenticated()
	{
		loginInitialized = true;
	}
		
	void PlayerFailedToAuthenticate(string error)
	{
		GeneratedPlugin.DebugLog("LoginGameCenter: Authentication Failed with error: " + error);

		loginInitialized = true;
	}
}
