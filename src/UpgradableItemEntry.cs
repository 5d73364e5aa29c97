using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One upgrade level of an item. The owned count of its item decides whether this level has been
/// reached.
/// </summary>
[Serializable]
public class UpgradableItemPartialEntry
{
    #region Variables
    /// <summary>
    /// The item to upgrade.
    /// </summary>
    [RequireType(typeof(Item))]
    [DefaultNameField]
    public ManagedEntryRef item;

    /// <summary>
    /// The description for this upgrade level.
    /// </summary>
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef descriptionEntry;

    /// <summary>
    /// The cost to purchase this upgrade.
    /// </summary>
    public int baseCurrencyCost = 0;

    /// <summary>
    /// The upgrade value to give. How this is handled depends on the upgrade type.
    /// </summary>
    public float upgradeValue = 1.0f;
    #endregion
}

/// <summary>
/// A purchasable item with levels. Index 0 of individualItems is the default level and is never
/// bought; levels 1 and up are owned when their item count is non-zero.
/// </summary>
[Serializable]
public class UpgradableItemEntry : InGamePurchasableData
{
    #region Variables
    /// <summary>
    /// The localized header for this upgrade.
    /// </summary>
    [RequireType(typeof(LocalizedStringEntry))]
    [DefaultNameField]
    public ManagedEntryRef headerEntry;

    /// <summary>
    /// The description to show once the item is completely upgraded.
    /// </summary>
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef fullyUpgradedDescriptionEntry;

    /// <summary>
    /// The icon for this upgradable item.
    /// </summary>
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon;
    
    /// <summary>
    /// The upgrades to give for this item. Any item can access any upgrade, but the first should be the default value.
    /// </summary>
    public UpgradableItemPartialEntry[] individualItems = new UpgradableItemPartialEntry[0];

    public static event Action UpgradableItemPurchased;
    #endregion

    #region Class Functions
    protected override Transform CreateIfValid()
    {
        // The row is built from the "UpgradeEntry" asset, whose replacement keys Refresh fills in.
        return (Transform) GameObject.Instantiate(AssetManager.instance.GetAsset<Transform>("UpgradeEntry"));
    }

    /// <summary>
    /// Fills one row. GetLevelIndex returns between 1 and individualItems.Length, and Length means
    /// fully upgraded.
    /// </summary>
    public override void Refresh(Transform t)
    {
        //Get the progression level for the item
        int index = GetLevelIndex();

        //Create the variables to replace
        string description = String.Empty;
        string priceString = String.Empty;
        string moneyIconToggleValue = String.Empty;
        MUIButton.ButtonReplacementData buttonData = null;

        //Checked to see if we're fully upgraded
        if (index == individualItems.Length)
        {
            priceString = String.Empty;
            moneyIconToggleValue = "mui_hide";
            description = Util.GetLocalizedString(fullyUpgradedDescriptionEntry);
            buttonData = new MUIButton.ButtonReplacementData(null, this);
        }
        else
        {
            description = Util.GetLocalizedString(individualItems[index].descriptionEntry);
            priceString = "$" + individualItems[index].baseCurrencyCost.ToString("N0");
            moneyIconToggleValue = "mui_show";
            buttonData = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);
        }

        //Fill the replacement dictionary with our replaceable variables
        Dictionary<string, object> replacements = new Dictionary<string, object>();
        replacements["icon"] = icon.name;
        replacements["heading"] = headerEntry;
        replacements["description"] = description;
        replacements["price"] = priceString;
        replacements["button"] = buttonData;
        replacements["money_icon"] = moneyIconToggleValue;

        //Fill in the upgrade level icons
        for (int i = 1; i < individualItems.Length; i++)
        {
            if (index > i)
                replacements["upgrade" + i] = "mui_show";
            else
                replacements["upgrade" + i] = "mui_hide";
        }

        //Apply the replacements to the transform
        Util.DoReplacements(t, replacements);
    }

    /// <summary>
    /// Buys the next level, which is the first unowned one. The level is read again after a
    /// successful purchase so analytics report the new level.
    /// </summary>
    public void PurchaseClickCallback(MUIElement element)
    {
        //Gets the value to purchase
        int levelIndex = GetLevelIndex();

        //Make sure we arent at max upgrades
        if (levelIndex >= individualItems.Length)
            return;

        //Attempts to actually purchase the item
        if (InventoryManager.instance.AttemptPurchase(individualItems[levelIndex].baseCurrencyCost, 0, (int)individualItems[levelIndex].item) == false)
        {
            InGamePurchasableData.PurchaseFailure();
        }
        else
        {
            //Invoke the action since we successfully upgraded an item
            if (UpgradableItemPurchased != null)
                UpgradableItemPurchased();

            //Update analytics
            int purchaseLevel = GetLevelIndex();
            string costString = individualItems[levelIndex].baseCurrencyCost.ToString("N0");
            string costFullString = Util.GetEnglishString(headerEntry) + " " + purchaseLevel + " ($" + costString + ")";
            AnalyticsManager.SessionStart();
            AnalyticsManager.GlobalEvent("ItemPurchase.Upgrade", costFullString);
            AnalyticsManager.SessionEvent("ItemPurchase.Upgrade", costFullString);
            AnalyticsManager.ReportSession();
            
            // Fires only when this purchase completed the final level.
            if (purchaseLevel == individualItems.Length)
                ChallengeManager.instance.SetScore(111778434, 1);
        }

        //Refresh the list entries and the upgrade values
        ListEntryData.RefreshEntries(element);
        // Runs on both success and failure so the row and the cached values match the inventory.
        Upgrades.UpdateUpgradeValues();
    }

    /// <summary>
    /// Gets the upgrade multiplier for the current level.
    /// </summary>
    public float GetUpgradeValue()
    {
        // Gives the value of the highest owned level. For example, with levels 1 and 2 owned,
        // GetLevelIndex returns 3 and index 2 is read. With no level owned, index 0 gives the
        // default value.
        int index = GetLevelIndex() - 1;
        return (individualItems[index].upgradeValue);
    }

    /// <summary>
    /// Gets the progression level index.
    /// </summary>
    public int GetLevelIndex()
    {
        //set up the starting index
        int i = 1;

        //start at the first upgrade
        for (i = 1; i < individualItems.Length; i++)
        {
            //get the current entry
            UpgradableItemPartialEntry entry = individualItems[i];

            //If we dont have one, we've completed up to the last completed
            if (InventoryManager.instance.GetItemCount((int)entry.item) == 0)
                break;
        }

        return i;
    }

    /// <summary>
    /// The cost of the level PurchaseClickCallback buys next; 0 when fully upgraded.
    /// </summary>
    public int GetNextUpgradeCost()
    {
        int index = GetLevelIndex();

        if(index < individualItems.Length)
            return individualItems[index].baseCurrencyCost;

        return 0;
    }
    #endregion
}
