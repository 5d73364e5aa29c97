using System;

/// <summary>
/// What a new player starts with.
/// </summary>
[Serializable]
public class InventoryData
{
	public ItemListing[] defaultItems;
	public int defaultBaseCurrency;
	public int defaultPremiumCurrency;
}
