using System;

/// <summary>
/// A number of one item.
/// </summary>
[Serializable]
public class ItemListing
{
	[RequireType(typeof(Item))]
	public ManagedEntryRef id;

	public int numberOfItems;

	public ItemListing()
	{
	}

	public ItemListing(int id, int numberOfItems)
	{
		this.id = (ManagedEntryRef)id;
		this.numberOfItems = numberOfItems;
	}
}
