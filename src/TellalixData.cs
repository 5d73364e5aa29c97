/*
 * Defines link entries that open a URL, optionally after a one-time purchase of an item, and draws
 * them as rows. Refresh shows a price only while an item is set and not owned. The static click
 * handler buys that item first when needed and opens the link only if no purchase was needed or
 * the purchase succeeded. OpenLink is shared with equipment and level rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TellalixEntry : SimplePurchasableData {
	[RequireType(typeof(LocalizedStringEntry))]
	[DefaultNameField]
	public ManagedEntryRef headingEntry;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionEntry;
	
	public TellalixEntryType type;
	
	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;

	[RequireType(typeof(Item))]
	public ManagedEntryRef item;

	public string link = String.Empty;

	/// <summary>
	/// Every type value builds the same "ExploreTellalixEntry" row; the switch only leaves room for
	/// per-type layouts.
	/// </summary>
	protected override Transform CreateIfValid () {
		switch (type) {
			default:
				return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("ExploreTellalixEntry"));
		}
	}

	public override void Refresh(Transform t) {
		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["heading"] = headingEntry;
		replacements["description"] = descriptionEntry;
		replacements["button"] = new MUIButton.ButtonReplacementData(ButtonClickedCallback, this);

		replacements["price"] = "$" + baseCurrencyCost.ToString("N0");
		// An item id of 0 or less means the link is free, so the price stays hidden.
		replacements["price_toggle"] = (item.id > 0 && InventoryManager.instance.GetItemCount(item.id) <= 0);
		
		Util.DoReplacements(t, replacements);
	}
	
	public static void ButtonClickedCallback(MUIElement element) {
		TellalixEntry entry = (TellalixEntry) element.customData;
		
		bool doLink = true;
		
		Debug.Log("item id: " + entry.item.id + ", count: " + InventoryManager.instance.GetItemCount(entry.item.id));
		// RefreshEntries runs after any purchase attempt, whether it succeeds or fails, but only
		// when a purchase was needed.
		if (entry.item.id > 0 && InventoryManager.instance.GetItemCount(entry.item.id) <= 0) {
			if (!InventoryManager.instance.AttemptPurchase(entry.baseCurrencyCost, entry.premiumCurrencyCost, entry.item.id)) {
				doLink = false;
				InGamePurchasableData.PurchaseFailure();
			}
			
			RefreshEntries(element);
		}
		
		if (doLink) {
			OpenLink(entry);
			// Each opened link sets the follow challenge score to 1.
			ChallengeManager.instance.SetScore(ProgressionType.Challenge_Explore_Follow, 1);
		}
	}
	
	public static void OpenLink(TellalixEntry entry) {
		// A null entry, as a failed cast from a caller produces, returns before any analytics; an
		// empty link string still logs both events but opens no URL.
		if (entry == null) return;
			
		AnalyticsManager.GlobalEvent("WebsiteButtonClicked", entry.displayName);
		
		if (!String.IsNullOrEmpty(entry.link)) Application.OpenURL(entry.link);
	
		AnalyticsManager.GlobalAndSessionEvent("Link Clicked", Util.GetLocalizedString(entry.headingEntry));
	}
}

[Serializable]
public class TellalixData {
	public TellalixEntry[] entries;
}
