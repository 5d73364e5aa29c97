// Stands in for the interstitial ad service: no ad is ever ready or shown; control is handed back at once. Prints each call.
using System;

public static class AdService
{
	public static bool IsReady()
	{
		Console.Out.WriteLine("AdService: IsReady = False");
		return false;
	}

	/// <summary>Calls closed at once and returns whether an ad was shown (never).</summary>
	public static bool Show(Action closed)
	{
		Console.Out.WriteLine("AdService: Show = False");
		if (closed != null)
			closed();
		return false;
	}
}
