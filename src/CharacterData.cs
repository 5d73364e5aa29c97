/*
 * Describes a playable character as an equippable, purchasable entry and draws its row on the
 * character select screen. Refresh reads ownership from InventoryManager and shows the purchase
 * button, price and lock overlay only while the character is not owned. Clicks go through the
 * selection and purchase callbacks inherited from EquippableEntry. OnClick equips an owned
 * character, makes it GameManager.activeCharacter, updates the main menu and saves, then sets the
 * special gear challenge once every character entry is owned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterEntry : EquippableEntry {
	[RequireType(typeof(Texture2D))]
	public AssetManagerRef loadingIcon;

	public string scene;

	public bool isGoofy;

	private TrickEntry _activeTrick;

	internal TrickEntry activeTrick {
		get {
			return _activeTrick;
		}
		set {
			_activeTrick = value;
		}
	}

	internal List<AnimationSet> animSets {
		get {
			// The animation sets follow the active equipment, not this character: skis give the
			// skier sets and any other type gives the snowboard sets.
			if (GameManager.activeEquipment.type == EquipmentType.Skis) {
				return GameManager.instance.skierAnimSets;
			} else {
				return GameManager.instance.snowboardAnimSets;
			}
		}
	}

	/// <summary>
	/// True only for the entry whose id equals this fixed constant.
	/// </summary>
	public bool IsSammyCarlson () {
		return (id == 1413221124);
	}

	protected override Transform CreateIfValid () {
		return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("CharacterSelectEntry"));
	}

	public override void Refresh(Transform t) {
		Refresh(t, true);
	}

	public override void Refresh(Transform t, bool showSelectionStatus) {
		bool locked = IsLocked();

		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["heading"] = displayName;
		replacements["description"] = (type == EquipmentType.Skis) ? Util.GetLocalizedString(32287608) : Util.GetLocalizedString(884887028);
		replacements["buttonSelect"] = new MUIButton.ButtonReplacementData(SelectClickedCallback, this);
		replacements["purchaseButton"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
		// When showSelectionStatus is false, every status element is hidden, so the row shows
		// neither purchase nor lock state.
		replacements["purchaseButton_toggle"] = (showSelectionStatus && locked);
		
		replacements["buttonSelect"] = new MUIButton.ButtonReplacementData(SelectClickedCallback, this);
		replacements["buttonBioLink"] = new MUIButton.ButtonReplacementData(LinkClickedCallback, this);
		// Link buttons show only when the referenced link id is above zero, so an id of 0 or less
		// hides them.
		replacements["buttonBioLink_toggle"] = (showSelectionStatus && link.id > 0);
		replacements["buttonVideoLink"] = new MUIButton.ButtonReplacementData(AltLinkClickedCallback, this);
		replacements["buttonVideoLink_toggle"] = (showSelectionStatus && link_alt.id > 0);

		replacements["selected_toggle"] = (showSelectionStatus && (this == GameManager.activeCharacter));
		replacements["lockedOverlay_toggle"] = (showSelectionStatus && locked);
		replacements["price_toggle"] = (showSelectionStatus && locked);
		replacements["price"] = "$" + baseCurrencyCost.ToString("N0");

		replacements["icon"] = icon;
		
		Util.DoReplacements(t, replacements);
	}
	
	public override void SelectClickedCallback(MUIElement element) {
		// Only an owned character closes the select screen and returns to the main menu; an
		// unowned one leaves the screen open.
		if (InventoryManager.instance.GetItemCount(item.id) > 0) {
			GUICharacterSelectScreen.instance.SetEnabled(false);
			GUIMainMenuScreen.instance.SetEnabled(true);
		}
	}

	protected override void OnClick () {
		if (InventoryManager.instance.GetItemCount(item.id) > 0) {
			// Equipping, menu updates and the save run only when the selection changes, but the
			// all-characters challenge check runs on every click of an owned character.
			if (GameManager.activeCharacter != this) {
				EquipmentManager.instance.SetSlot(EquipmentManager.SlotType.Character, item);
				
				GameManager.activeCharacter = this;
				GUIMainMenuScreen.instance.UpdateCharacterData();
				GUIMainMenuScreen.instance.UpdateEquipmentData();
	
				SaveDataInterface.Save();
			}
			if (PurchasedAllCharacters()) {
				ChallengeManager.instance.SetScore(ProgressionType.Challenge_Gear_Special, 1);
			}
		}
	}
	/// <summary>
	/// Walks every loaded CharacterEntry and stops at the first one with no inventory count. Values
	/// that are not CharacterEntry are skipped, and an empty dictionary gives true.
	/// </summary>
	private bool PurchasedAllCharacters () {
		Dictionary<int, ManagedEntry> dictionary = JsonManager.ManagedEntriesDictionary[typeof(CharacterEntry)];
		bool result = true;
		foreach (KeyValuePair<int, ManagedEntry> keyValuePair in dictionary) {
			CharacterEntry entry = (keyValuePair.Value as CharacterEntry);
			if (entry != null && InventoryManager.instance.GetItemCount(entry.item) <= 0) {
				result = false;
				break;
			}
		}
		return result;
	}
}

[Serializable]
public class CharacterEntryData {
	// Entries
	public CharacterEntry[] entries;
}
