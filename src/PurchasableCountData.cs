/*
 * Defines an item that can be bought repeatedly with in-game currency, drawn as a row showing its
 * price and how many are owned. Each click attempts one purchase of the entry in the element's
 * customData and shows the no-money dialog on failure. It then redraws the list so the count
 * updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PurchasableCountEntry : SimplePurchasableData {
	[RequireType(typeof(Item))]
	public ManagedEntryRef item;

	public string header;

	public string description;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;
	
	protected override Transform CreateIfValid () {
		return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("BoostEntry"));
	}

	public override void Refresh(Transform t) {
		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["icon"] = icon;
		replacements["heading"] = header;
		replacements["description"] = description;
		replacements["price"] = "$" + baseCurrencyCost.ToString("N0");
		// The count is read on every refresh, so it reflects a purchase once RefreshEntries
		// redraws the row.
		replacements["count"] = InventoryManager.instance.GetItemCount(item.id).ToString();
		replacements["button"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
				
		Util.DoReplacements(t, replacements);
	}

	public void PurchaseClickCallback(MUIElement element) {
		PurchasableCountEntry entry = (PurchasableCountEntry) element.customData;
		if (!InventoryManager.instance.AttemptPurchase(entry.baseCurrencyCost, entry.premiumCurrencyCost, entry.item.id)) {
			InGamePurchasableData.PurchaseFailure();
		}

		RefreshEntries(element);
	}
}

[Serializable]
public class PurchasableCountEntryData {
	public PurchasableCountEntry[] entries;
}
