// Stands in for the Amazon In-App Purchasing plugin: no item is available and, with no store account, every purchase fails.
using System.Collections.Generic;

public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus)
	{
		NextFrame.Call(() => AmazonIAPManager.OnItemDataRequestFinished(new List<string>(skus), new List<AmazonItem>()));
	}

	public static void initiatePurchaseRequest(string sku)
	{
		NextFrame.Call(() => AmazonIAPManager.OnPurchaseFailed("no store account"));
	}
}
