// Stands in for the Prime31 Android In-App Billing plugin: billing is supported, but with no store account every
// purchase fails; only a test's own TestCompletePurchase call completes one.
public static class IABAndroid
{
	static string pending;

	public static void init(string publicKey)
	{
		IABAndroidManager.OnBillingSupported(true);
	}

	public static void purchaseProduct(string productId)
	{
		pending = productId;
		NextFrame.Call(() =>
		{
			if (pending != productId)
				return;
			pending = null;
			IABAndroidManager.OnPurchaseFailed(productId, "no store account");
		});
	}

	/// <summary>For tests only: completes the purchase in progress for productId.</summary>
	public static void TestCompletePurchase(string productId)
	{
		if (pending != productId)
			return;
		pending = null;
		IABAndroidManager.OnPurchaseSucceeded(productId, string.Empty);
	}
}
