/*
 * Defines a real-money store offer: its product identifiers, the base and premium currency it
 * grants, its items, and the row's text and icon. Refresh draws the row and binds its button to a
 * static callback that passes the row's entry to PurchaseManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RealCurrencyPurchaseEntry : ListEntryData {
	public string appleProductIdentifier;

	public string androidProductIdentifier;
	
	/// <summary>
	/// Returns the Android identifier on every platform.
	/// </summary>
	public string ProductIdentifier {
		get {
			return androidProductIdentifier; 
		}
	}

	public int baseCurrencyAmount;

	public int premiumCurrencyAmount;

	[DefaultNameField]
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef headingEntry;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionEntry;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;

	public ItemListing[] items;

	protected override Transform CreateIfValid () {
		return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("RealCurrencyPurchaseEntry"));
	}

	public override void Refresh(Transform t) {
		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["icon"] = icon;
		replacements["heading"] = headingEntry;
		replacements["description"] = descriptionEntry;
		replacements["button"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
		Util.DoReplacements(t, replacements);
	}
	
	public static void PurchaseClickCallback(MUIElement element) {
		// If customData is not a RealCurrencyPurchaseEntry, the as cast gives null and that null
		// is passed to PurchaseManager.Purchase.
		PurchaseManager.Purchase(element.customData as RealCurrencyPurchaseEntry);
	}
}

[Serializable]
public class RealCurrencyPurchaseData {
	// Entries
	public RealCurrencyPurchaseEntry[] entries;
}
