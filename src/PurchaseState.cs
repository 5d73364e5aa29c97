/// <summary>
/// Steps and outcomes of a purchase.
/// </summary>
public enum PurchaseState
{
	Idle = 0,
	GettingProductInfo,
	PurchasingItem,
	Success,
	Canceled,
	Failure,
	FullGamePurchased
}
