/*
 * Serializable set of text strings for the stages and failures of a real-money purchase, read from
 * data as plain fields.
 */
using System;

[Serializable]
public class PurchasingSettingsData {
	public string gettingInfoText;
	public string purchasingItemText;
	public string itemPurchased;
	public string failedToConnect1;
	public string failedToConnect12;
	public string failedToPurchase1;
	public string failedToPurchase2;
	public string purchaseCancelled1;
	public string purchaseCancelled2;
	public string androidInAppBillingNotAvailable1;
	public string androidInAppBillingNotAvailable2;
}
