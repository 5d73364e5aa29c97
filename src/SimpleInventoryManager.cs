/*
 * InventoryManager backed by dictionaries. Item counts live in inventory, totals bought through
 * AttemptPurchase live in purchases, and the two currencies sit in properties that raise
 * CurrencyUpdated on every set. Costs, upgrade levels and item definitions come from
 * JsonManager.ManagedEntriesDictionary, keyed by entry type and then item id. AddDefaults fills a
 * new save from GetDefaultInventory, and Load and Save convert the dictionaries to and from
 * colon-separated strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleInventoryManager : InventoryManager
{
	/// <summary>
	/// This event is static, so every subscriber hears changes from any instance. It fires on each
	/// currency set and once more after a successful purchase.
	/// </summary>
	public static event System.Action CurrencyUpdated;

	Dictionary<int, int> inventory = new Dictionary<int, int>();
	/// <summary>
	/// Counts only items gained through AttemptPurchase. SetItemCount and AddItems leave it
	/// unchanged.
	/// </summary>
	Dictionary<int, int> purchases = new Dictionary<int, int>();

	int _baseCurrency = 0;
	internal override int baseCurrency 
	{
		get
		{
			return _baseCurrency;
		}
		set
		{
			_baseCurrency = value;
			// The null check skips raising the event when nobody has subscribed.
			if(CurrencyUpdated != null)
				CurrencyUpdated();
		}
	}

	int _premiumCurrency = 0;
	internal override int premiumCurrency
	{
		get
		{
			return _premiumCurrency;
		}
		set
		{
			_premiumCurrency = value;
			if(CurrencyUpdated != null)
				CurrencyUpdated();
		}
	}

	/// <summary>
	/// Adds each listing's numberOfItems to both dictionaries and creates missing keys. A repeated
	/// id within one array adds up.
	/// </summary>
	void AddItemListing(ItemListing[] items)
	{
		foreach (ItemListing entry in items)
		{
			if (inventory.ContainsKey((int)entry.id))
			{
				inventory[(int)entry.id] += entry.numberOfItems;
			}
			else
			{
				inventory[(int)entry.id] = entry.numberOfItems;
			}

			if (purchases.ContainsKey((int)entry.id))
			{
				purchases[(int)entry.id] += entry.numberOfItems;
			}
			else
			{
				purchases[(int)entry.id] = entry.numberOfItems;
			}
		}
	}

	internal override bool AttemptPurchase(int baseCurrencyCost, int premiumCurrencyCost, ItemListing[] items)
	{
		// Succeeds only when both costs are affordable: both currencies are charged and the items
		// granted once.
		bool attempt = (baseCurrencyCost <= baseCurrency && premiumCurrencyCost <= premiumCurrency);

		if (attempt)
		{
			// The analytics key goes up only when base currency is actually spent.
			if (baseCurrencyCost != 0)
				AnalyticsManager.IncrementKey("InGameCurrencyPurchase");
			// For example, costs of 10 and 0 against balances of 50 and 5 leave 40 and 5. Each of
			// the two sets raises CurrencyUpdated.
			baseCurrency -= baseCurrencyCost;
			premiumCurrency -= premiumCurrencyCost;
			AddItemListing(items);
		}

		if (attempt)
		{
			if(CurrencyUpdated != null)
				CurrencyUpdated();

			// A successful purchase is saved at once. A failed one changes nothing and does not
			// save.
			SaveDataInterface.Save();
		}

		return attempt;
	}

	internal override Dictionary<int, int> GetItems()
	{
		// Returns the live dictionary, so a caller's edits change the inventory directly.
		return inventory;
	}

	internal override int GetItemCount(int item)
	{
		if (inventory.ContainsKey((int)item))
		{
			return inventory[(int)item];
		}
		return 0;
	}

	internal override int GetCountItemCost(int item)
	{
		// Try to find something in the managed entries
		if (JsonManager.ManagedEntriesDictionary[typeof(PurchasableCountEntry)].ContainsKey(item))
		{
			PurchasableCountEntry entry = JsonManager.ManagedEntriesDictionary[typeof(PurchasableCountEntry)][item] as PurchasableCountEntry;

			if (entry != null)
			{
				return entry.baseCurrencyCost;
			}
		}

		return 0;
	}

	internal override int GetUpgradableItemLevel(int item)
	{
		// Try to find something in the managed entries
		if (JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].ContainsKey(item))
		{
			UpgradableItemEntry entry = JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)][item] as UpgradableItemEntry;

			if (entry != null)
			{
				return entry.GetLevelIndex();
			}
		}

		return 0;
	}

	internal override UpgradableItemEntry GetUpgradableItemEntry(int item)
	{
		// Try to find something in the managed entries
		if (JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].ContainsKey(item))
		{
			UpgradableItemEntry entry = JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)][item] as UpgradableItemEntry;

			if (entry != null)
			{
				return entry;
			}
		}

		return null;
	}

	internal override int GetMinimumItemLevel()
	{
		// 100 acts as a sentinel. For example, levels 3, 1 and 4 give 1. No entries, or a true
		// minimum of 100 or more, gives 0.
		int minLevel = 100;

		foreach (ManagedEntry entry in JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].Values)
		{
			UpgradableItemEntry upgradeEntry = entry as UpgradableItemEntry;
			if (upgradeEntry != null && upgradeEntry.GetLevelIndex() < minLevel)
			{
				minLevel = upgradeEntry.GetLevelIndex();
			}
		}

		// if we didn't change it, return 0
		if (minLevel == 100)
		{
			return 0;
		}

		return minLevel;
	}

	internal override int GetNextUpgradeCost(int item)
	{
		// Try to find something in the managed entries
		if (JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)].ContainsKey(item))
		{
			UpgradableItemEntry entry = JsonManager.ManagedEntriesDictionary[typeof(UpgradableItemEntry)][item] as UpgradableItemEntry;

			if (entry != null)
			{
				return entry.GetNextUpgradeCost();
			}
		}

		return 0;
	}

	internal override ManagedEntry GetItem(int item)
	{
		// Only ids already present in inventory are looked up, even when their count is 0.
		if (!inventory.ContainsKey(item))
		{
			return null;
		}

		// Try to find something in the managed entries
		if (JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)].ContainsKey(item))
		{
			return JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)][item];
		}

		return null;
	}

	internal override void SetItemCount(int item, int count)
	{
		// Overwrites the count without raising CurrencyUpdated or saving.
		inventory[item] = count;
	}

	internal void AddItems(int item, int count)
	{
		// A missing item counts as 0. A negative count lowers the total.
		SetItemCount(item, GetItemCount(item) + count);
	}

	/// <summary>
	/// Writes each pair as "key:value:". For example, {3:2, 7:1} becomes "3:2:7:1:".
	/// </summary>
	string DictionaryToString(Dictionary<int, int> d)
	{
		string ret = string.Empty;
		foreach (KeyValuePair<int, int> pair in d)
		{
			ret += pair.Key;
			ret += ":";
			ret += pair.Value;
			ret += ":";
		}
		return ret;
	}

	Dictionary<int, int> StringToDictionary(string s)
	{
		// RemoveEmptyEntries drops the trailing empty piece, so "3:2:7:1:" gives 3,2,7,1, read in
		// pairs. An empty string gives an empty dictionary.
		string[] entries = s.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
		Dictionary<int, int> ret = new Dictionary<int, int>();
		for (int i = 0; i < entries.Length; i += 2)
		{
			ret.Add(System.Int32.Parse(entries[i]), System.Int32.Parse(entries[i + 1]));
		}
		return ret;
	}

	public override void AddDefaults()
	{
		base.AddDefaults();

		int outbase, outPremium;
		// Replaces any current state with the defaults and clears purchases.
		inventory = InventoryManager.GetDefaultInventory(out outbase, out outPremium);		
		purchases = new Dictionary<int, int>();
		// Setting through the properties raises CurrencyUpdated.
		this.baseCurrency = outbase;
		this.premiumCurrency = outPremium;

		AddDictionaryValue("baseCurrency", baseCurrency);
		AddDictionaryValue("premiumCurrency", premiumCurrency);
		AddDictionaryValue("inventory", DictionaryToString(inventory));
		AddDictionaryValue("purchased", DictionaryToString(purchases));
	}

	public override void Load()
	{
		base.Load();

		// The casts expect the stored values to be the same types AddDefaults and Save wrote.
		this.baseCurrency = (int)GetDictionaryValue("baseCurrency");
		this.premiumCurrency = (int)GetDictionaryValue("premiumCurrency");
		this.inventory = StringToDictionary((string)GetDictionaryValue("inventory"));
		this.purchases = StringToDictionary((string)GetDictionaryValue("purchased"));
	}

	public override void Save()
	{
		base.Save();

		SetDictionaryValue("baseCurrency", baseCurrency);
		SetDictionaryValue("premiumCurrency", premiumCurrency);
		SetDictionaryValue("inventory", DictionaryToString(inventory));
		SetDictionaryValue("purchased", DictionaryToString(purchases));
	}

	[System.Obsolete("Please use baseCurrency instead")]
	public override void AddBaseCurrency(int amount)
	{
		// Going through the property means CurrencyUpdated still fires.
		baseCurrency += amount;
	}

	[System.Obsolete("Please use premiumCurrency instead")]
	public override void AddPremiumCurrency(int amount)
	{
		premiumCurrency += amount;
	}

	[System.Obsolete("Please use baseCurrency instead")]
	public override int GetBaseCurrency()
	{
		return baseCurrency;
	}

	[System.Obsolete("Please use premiumCurrency instead")]
	public override int GetPremiumCurrency()
	{
		return premiumCurrency;
	}
}
