// Stands in for the interstitial ad service: no ad is ever ready or shown; control is handed back at once.
using System;

public static class AdService
{
	public static bool IsReady()
	{
		return false;
	}

	/// <summary>Calls closed at once and returns whether an ad was shown (never).</summary>
	public static bool Show(Action closed)
	{
		if (closed != null)
			closed();
		return false;
	}
}
