/*
 * Defines a ski or snowboard entry that can be bought, equipped and drawn as a row on its select
 * screen, plus the serializable arrays for such entries and for equipment slots. Ownership comes
 * from InventoryManager, and an item count of zero means locked. PurchaseClickCallback buys a
 * locked item, records analytics, refreshes the list and then calls OnClick. OnClick equips an
 * owned item, updates the main menu, saves and sets the gear challenge score. CharacterEntry
 * overrides parts of this path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EquippableEntry : SimplePurchasableData {
	[RequireType(typeof(EquippableItem))]
	public ManagedEntryRef item;
	
	[RequireType(typeof(EquippableSlot))]
	public ManagedEntryRef slot;

	[RequireType(typeof(LocalizedStringEntry))]
	[DefaultNameField]
	public ManagedEntryRef nameEntry;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionEntry;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef iconAlt;

	public bool useAltIconAsPrimary;

	public EquipmentType type;

	[RequireType(typeof(TellalixEntry))]
	public ManagedEntryRef link;

	[RequireType(typeof(TellalixEntry))]
	public ManagedEntryRef link_alt;

	protected override Transform CreateIfValid () {
		// Skis build the ski row prefab; any other type builds the snowboard row.
		if (type == EquipmentType.Skis) {
			return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("SkiSelectEntry"));
		} else {
			return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("SnowboardSelectEntry"));
		}
	}

	public override void Refresh(Transform t) {
		Refresh(t, true);
	}

	/// <summary>
	/// Locked means a count of exactly zero; any count above zero unlocks the entry.
	/// </summary>
	public bool IsLocked() {
		return (InventoryManager.instance.GetItemCount(item.id) == 0);
	}

	public virtual void Refresh(Transform t, bool showSelectionStatus) {
		bool locked = IsLocked();
		
		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["icon"] = icon;
		replacements["icon_alt"] = iconAlt;
		replacements["heading"] = nameEntry;
		replacements["description"] = (type == EquipmentType.Skis) ? Util.GetLocalizedString(112315530) : Util.GetLocalizedString(1396199586);
		replacements["buttonSelect"] = new MUIButton.ButtonReplacementData(SelectClickedCallback, this);
		replacements["buttonLink"] = new MUIButton.ButtonReplacementData(LinkClickedCallback, this);
		replacements["buttonLink_toggle"] = (showSelectionStatus && link.id > 0);
		
		replacements["purchaseButton"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
		replacements["purchaseButton_toggle"] = (showSelectionStatus && locked);
		
		replacements["price_toggle"] = (showSelectionStatus && locked);
		// The price text is blank whenever the price is hidden. A locked item costing 1500 shows
		// "$1,500" under the N0 format in an en-US culture.
		replacements["price"] = (showSelectionStatus && locked) ? "$" + baseCurrencyCost.ToString("N0") : String.Empty;

		if (type == EquipmentType.Skis) {
			// The selected marker compares this entry with the active skis or the active
			// snowboard, depending on the entry's type.
			replacements["selected_toggle"] = (showSelectionStatus && this == GameManager.activeSkis);
		} else {
			replacements["selected_toggle"] = (showSelectionStatus && this == GameManager.activeSnowboard);
		}

		Util.DoReplacements(t, replacements);
	}

	public void LinkClickedCallback(MUIElement element) {
		LinkClicked(element, false);
	}

	public void AltLinkClickedCallback(MUIElement element) {
		LinkClicked(element, true);
	}

	private void LinkClicked(MUIElement element, bool useAltLink) {
		// The entry is read from the element's customData, not from this instance, so the row's
		// bound entry decides which link opens.
		EquippableEntry entry = (EquippableEntry) element.customData;
		Dictionary<int, ManagedEntry> dictionary = JsonManager.ManagedEntriesDictionary[typeof(TellalixEntry)];
		int linkId = entry.link.id;
		
		if (useAltLink) {
			linkId = entry.link_alt.id;
		}

		// A link id not found among the loaded TellalixEntry records opens nothing.
		if (dictionary.ContainsKey(linkId)) {
			TellalixEntry tellalixEntry = dictionary[linkId] as TellalixEntry;
			TellalixEntry.OpenLink(tellalixEntry);
		}
	}

	public virtual void SelectClickedCallback(MUIElement element) {
		// Only owned items close the ski or snowboard select screen and return to the main menu.
		if (InventoryManager.instance.GetItemCount(item.id) > 0) {
			if (type == EquipmentType.Skis) {

				GUIEquipmentSkiSelectScreen.instance.SetEnabled(false);
			} else {
				GUIEquipmentSnowboardSelectScreen.instance.SetEnabled(false);
			}
			
			GUIMainMenuScreen.instance.SetEnabled(true);
		}
	}

	public void PurchaseClickCallback(MUIElement element) {
		int itemCount = InventoryManager.instance.GetItemCount(item.id);
		// A count of 0 starts a purchase attempt; if it fails, the shared no-money dialog shows
		// and no slot is changed.
		if (itemCount == 0) {
			if (!InventoryManager.instance.AttemptPurchase(baseCurrencyCost, premiumCurrencyCost, item.id)) {
				InGamePurchasableData.PurchaseFailure();
			} else {
				Type selfType = this.GetType();
				// The exact runtime type picks the analytics event. CharacterEntry logs a
				// character purchase, a plain EquippableEntry logs skis or snowboard, and any
				// other subclass logs nothing.
				if (selfType == typeof(CharacterEntry)) {
					CharacterEntry entry = this as CharacterEntry;
					AnalyticsManager.SessionStart();
					AnalyticsManager.GlobalEvent("ItemPurchase.Character" ,entry.displayName);
					AnalyticsManager.SessionEvent("ItemPurchase.Character", entry.displayName);
					AnalyticsManager.ReportSession();
				} else if (selfType == typeof(EquippableEntry)) {
					EquippableEntry entry = this;
					AnalyticsManager.SessionStart();
					if (entry.type == EquipmentType.Skis) {
						AnalyticsManager.GlobalEvent("ItemPurchase.Skis", entry.displayName);
						AnalyticsManager.SessionEvent("ItemPurchase.Skis", entry.displayName);
					} else {
						AnalyticsManager.GlobalEvent("ItemPurchase.Snowboard", entry.displayName);
						AnalyticsManager.SessionEvent("ItemPurchase.Snowboard", entry.displayName);
					}
					AnalyticsManager.ReportSession();
				}
				
				// After a successful purchase, the item is placed directly into the slot keyed by
				// this entry's slot id.
				EquipmentManager.instance.equipmentSlots[slot.id] = item;
			}
		} else if (itemCount == 1) {
			if ((ManagedEntryRef) EquipmentManager.instance.equipmentSlots[slot.id] != item) {
				EquipmentManager.instance.equipmentSlots[slot.id] = item;
			}
		}

		// The list is refreshed before OnClick so the rows show the new ownership, and OnClick
		// then equips the item if it is now owned.
		RefreshEntries(element);
		
		OnClick();
	}
	
	protected virtual void OnClick () {
		bool isSkis = (type == EquipmentType.Skis);
		int itemCount = InventoryManager.instance.GetItemCount(item.id);

		if (itemCount > 0) {
			// Equip, menu update and save run only when this is not already the active equipment;
			// the challenge score is set on every click of an owned item.
			if (GameManager.activeEquipment != this) {
				EquipmentManager.instance.SetSlot(isSkis ? EquipmentManager.SlotType.Skis : EquipmentManager.SlotType.Snowboard, item);
			
				GameManager.activeEquipment = this;
				GUIMainMenuScreen.instance.UpdateEquipmentData();

				SaveDataInterface.Save();
			}
			
			if (type == EquipmentType.Skis) {
				ChallengeManager.instance.SetScore(ProgressionType.Challenge_Gear_Skis, 1);
			} else if (type == EquipmentType.Snowboard) {
				ChallengeManager.instance.SetScore(ProgressionType.Challenge_Gear_Snowboards, 1);
			}
		}
	}
}

[Serializable]
public class EquippableEntryData {
	// Entries
	public EquippableEntry[] entries;
}

[Serializable]
public class EquipmentData {
	public EquippableSlot[] entries;
}
