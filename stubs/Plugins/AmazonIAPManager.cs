// Stands in for the Amazon In-App Purchasing plugin's event manager.
using System;
using System.Collections.Generic;

public static class AmazonIAPManager
{
	/// <summary>
	/// Unlike the plugin, this stub never raises this event or purchaseSuccessfulEvent.
	/// </summary>
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;

	internal static void OnItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> items)
	{
		if (itemDataRequestFinishedEvent != null)
			itemDataRequestFinishedEvent(unavailableSkus, items);
	}

	internal static void OnPurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(reason);
	}
}
