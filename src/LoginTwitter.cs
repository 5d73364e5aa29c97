/*
 * Login step at priority 5 that shows the signing-in status, initialises the Android Twitter
 * plugin with the build's consumer key and secret, and completes in the same frame.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;



public class LoginTwitter : LoginObject
{	
    public static LoginTwitter instance
    { get { return Singleton<LoginTwitter>.instance; } }
    

	public override int GetPriority()
	{
		return 5;
	}
	
	protected override IEnumerator LoginCoroutine()
	{
		LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString(StaticTextAsset.SigningIn));
		
		TwitterAndroid.init(MasterObject.build.twitterConsumerKey, MasterObject.build.twitterConsumerSecret);
		
        loginInitialized = true;

		yield return 0;
	}
}
