// Stands in for the Prime31 Android In-App Billing plugin's event manager.
using System;
using System.Collections;

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;
	/// <summary>
	/// This stub never raises this event or the four below it, while the plugin raises them on
	/// store callbacks.
	/// </summary>
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void OnBillingSupported(bool supported)
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent(supported);
	}

	internal static void OnPurchaseSucceeded(string productId, string payload)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(productId, payload);
	}

	internal static void OnPurchaseFailed(string productId, string error)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(productId, error);
	}
}
