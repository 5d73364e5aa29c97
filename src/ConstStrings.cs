/// <summary>
/// Ids of localized strings (plain numbers of this project's data).
/// </summary>
public static class ConstStrings
{
	public enum Id
	{
		PurchaseNoMoney_Header = 231,
		PurchaseNoMoney_Description = 232,
		PurchaseNoMoney_YesButton = 233,
		PurchaseNoMoney_NoButton = 234,
	}
}
