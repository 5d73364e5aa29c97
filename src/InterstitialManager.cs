using System;

/// <summary>
/// Shows interstitial ads through the ad service; when none is shown, the callback runs at once.
/// </summary>
public class InterstitialManager
{
	static InterstitialManager _instance = new InterstitialManager();

	public static InterstitialManager instance
	{
		get { return _instance; }
	}

	public bool CanShowInterstitial()
	{
		return AdService.IsReady();
	}

	public void ShowInterstitial()
	{
		ShowInterstitial(null);
	}

	public void ShowInterstitial(Action done)
	{
		if (!AdService.Show(done))
			GeneratedPlugin.DebugLog("no interstitial shown");
	}
}
