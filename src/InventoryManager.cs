/*
 * Abstract base for a saveable inventory. It declares item counts, purchases, two currencies and
 * upgrade queries for subclasses to implement, and shares one builder for the starting inventory.
 * GetDefaultInventory merges equipment defaults with the item-defaults JSON entry and returns the
 * default currency amounts through out parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InventoryManager : Saveable
{
	/// <summary>
	/// The key under which JsonManager.JsonData holds the InventoryData defaults.
	/// </summary>
	public const string INVENTORY_DATA = "assets/json/remotesync/items/item_defaults.json.txt.asset";

	/// <summary>
	/// A one-entry listing shared by the single-item AttemptPurchase, which overwrites its id on
	/// every call.
	/// </summary>
	ItemListing[] singleListing = new ItemListing[] { new ItemListing(0, 1) };

	protected InventoryManager()
	{
		return;
	}

	internal static InventoryManager instance
	{
		get
		{
			return Singleton<InventoryManager>.instance;
		}
	}

	/// <summary>
	/// Wraps the single item id in singleListing and passes it to the array overload that
	/// subclasses implement.
	/// </summary>
	internal bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, int item)
	{
		singleListing[0].id = (ManagedEntryRef)item;
		return AttemptPurchase(baseCurrencyCost, premiumCurrencyCost, singleListing);
	}


	internal abstract bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, ItemListing[] items);



	internal abstract Dictionary<int, int> GetItems();
	internal abstract int GetCountItemCost(int item);


	internal abstract int GetItemCount(int item);
	internal abstract void SetItemCount(int item, int count);

	internal abstract int baseCurrency
	{
		get;
		set;
	}

	internal abstract int premiumCurrency
	{
		get;
		set;
	}

	[System.Obsolete("Please use baseCurrency instead")]
	public abstract void AddBaseCurrency(int amount);
	[System.Obsolete("Please use premiumCurrency instead")]
	public abstract void AddPremiumCurrency(int amount);
	[System.Obsolete("Please use baseCurrency instead")]
	public abstract int GetBaseCurrency();
	[System.Obsolete("Please use premiumCurrency instead")]
	public abstract int GetPremiumCurrency();

	internal abstract UpgradableItemEntry GetUpgradableItemEntry(int item);
	internal abstract int GetUpgradableItemLevel(int item);
	internal abstract int GetNextUpgradeCost(int id);
	internal abstract int GetMinimumItemLevel();
	internal abstract ManagedEntry GetItem(int item);

	protected static Dictionary<int, int> GetDefaultInventory(out int outBaseCurrency, out int outPremiumCurrency)
	{
		Dictionary<int, int> _inventory = new Dictionary<int, int>();

		// Equipment defaults are added first. When an id appears in both, the JSON default is
		// skipped and the equipment count is kept.
		if (EquipmentManager.instance != null)
		{
			Dictionary<int, int> startingEquipment = EquipmentManager.instance.GetDefaultInventory();
			foreach (KeyValuePair<int, int> notWhatLINQisforkeyvalue in startingEquipment)
			{
				_inventory.Add(notWhatLINQisforkeyvalue.Key, notWhatLINQisforkeyvalue.Value);
			}
		}

		if (JsonManager.JsonData.ContainsKey(INVENTORY_DATA))
		{
			InventoryData data = (InventoryData)JsonManager.JsonData[INVENTORY_DATA];
			foreach (ItemListing item in data.defaultItems)
				if (!_inventory.ContainsKey((int)item.id))
					_inventory.Add((int)item.id, item.numberOfItems);

			outBaseCurrency = data.defaultBaseCurrency;
			outPremiumCurrency = data.defaultPremiumCurrency;
		}

		else
		{
			// Without the JSON entry both currencies start at 0, and the inventory holds only the
			// equipment defaults.
			outBaseCurrency = 0;
			outPremiumCurrency = 0;
			GeneratedPlugin.DebugLogWarning("default inventory data isn't defined in - you should create " + InventoryManager.INVENTORY_DATA);
		}

		return _inventory;
	}
}
