using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A purchasable trick. It counts as owned when the count of requiredItem is above zero.
/// </summary>
[Serializable]
public class TrickEntry : SimplePurchasableData
{
    #region Variables
    /// <summary>
    /// The header name of the trick.
    /// </summary>
    [DefaultNameField]
    public string header;

    /// <summary>
    /// The description of the trick.
    /// </summary>
    public string description;

    /// <summary>
    /// The amount of points this trick gives.
    /// </summary>
    public int points = 0;

    /// <summary>
    /// The start animation for this trick.
    /// </summary>
    public string animStart;

    /// <summary>
    /// The loop animation for this trick.
    /// </summary>
    public string animLoop;

    /// <summary>
    /// The end animation for this trick.
    /// </summary>
    public string animEnd;

    /// <summary>
    /// The input needed to perform this trick.
    /// </summary>
    public TrickInput input = TrickInput.None;

    /// <summary>
    /// The icon for this trick.
    /// </summary>
    [RequireType(typeof(Texture2D))]
    public AssetManagerRef icon;

    /// <summary>
    /// The inventory item required to unlock this trick.
    /// </summary>
    [RequireType(typeof(Item))]
    public ManagedEntryRef requiredItem;
    #endregion

    #region Class Functions
    protected override Transform CreateIfValid()
    {
        return (Transform)GameObject.Instantiate(AssetManager.instance.GetAsset<Transform>("TrickSelectEntry"));
    }

    public override void Refresh(Transform t)
    {
        //Find out whether or not we actually own this trick
        int requiredItemCount = InventoryManager.instance.GetItemCount(requiredItem.id);

        //Create the variables to replace
        Dictionary<string, object> replacements = new Dictionary<string, object>();
        replacements["icon"] = icon;
        replacements["heading"] = header;
        replacements["description"] = description;
        // The locked overlay and the price are shown together whenever the trick is not owned.
        replacements["lockedOverlay_toggle"] = requiredItemCount <= 0;
        replacements["price_toggle"] = requiredItemCount <= 0;
        if(requiredItemCount <= 0)
            replacements["price"] = "$" + baseCurrencyCost.ToString("N0");
        replacements["button"] = new MUIButton.ButtonReplacementData(PurchaseClickCallback, this);

        //Apply the replacements to the transform
        Util.DoReplacements(t, replacements);
    }

    /// <summary>
    /// Uses the clicked element's customData entry, not this instance. Clicking a trick that is
    /// already owned does nothing.
    /// </summary>
    public void PurchaseClickCallback(MUIElement element)
    {
        bool isSki = GameManager.activeCharacter.type == EquipmentType.Skis;
        TrickEntry entry = (TrickEntry)element.customData;
        int itemCount = InventoryManager.instance.GetItemCount(entry.requiredItem.id);

        if (itemCount == 0)
        {
            if (InventoryManager.instance.AttemptPurchase(entry.baseCurrencyCost, entry.premiumCurrencyCost, entry.requiredItem.id) == false)
            {
                InGamePurchasableData.PurchaseFailure();
            }
            else
            {
                //Track analytics
                AnalyticsManager.SessionStart();
                if (isSki)
                {
                    AnalyticsManager.GlobalEvent("ItemPurchase.SkiTrick", entry.displayName);
                    AnalyticsManager.SessionEvent("ItemPurchase.SkiTrick", entry.displayName);
                }
                else
                {
                    AnalyticsManager.GlobalEvent("ItemPurchase.SnowboardTrick", entry.displayName);
                    AnalyticsManager.SessionEvent("ItemPurchase.SnowboardTrick", entry.displayName);
                }
                AnalyticsManager.ReportSession();
            }

            // The list is refreshed whether or not the purchase succeeded.
            ListEntryData.RefreshEntries(element);

            Type type = isSki ? typeof(TrickSkiEntry) : typeof(TrickSnowboardEntry);

            //Check to see if we bought every trick for the equipment
            if (PurchasedAllTricks(type))
            {
                if (isSki)
                {
                    ChallengeManager.instance.SetScore(11966087, 1);

                    if (PurchasedAllTricks(typeof(TrickSnowboardEntry)) == true)
                        ChallengeManager.instance.SetScore(92703058, 1);
                }
                else
                {
                    ChallengeManager.instance.SetScore(956910130, 1);

                    if (PurchasedAllTricks(typeof(TrickSkiEntry)) == true)
                        ChallengeManager.instance.SetScore(92703058, 1);
                }
            }
        }
    }

    /// <summary>
    /// Entries with no required item, id 0 or below, are free and skipped. Returns true for an
    /// empty dictionary.
    /// </summary>
    private bool PurchasedAllTricks(Type t)
    {
        var dict = JsonManager.ManagedEntriesDictionary[t];
        bool purchasedAll = true;

        foreach (var item in dict)
        {
            TrickEntry entry = item.Value as TrickEntry;

            if (entry == null)
                continue;

            if (entry.requiredItem.id <= 0)
                continue;

            if (InventoryManager.instance.GetItemCount(entry.requiredItem.id) <= 0)
            {
                purchasedAll = false;
                break;
            }
        }

        return purchasedAll;
    }

    public static TrickInput GetInputFromString(string inputString)
    {
        return GetInputFromString(inputString, false);
    }

    /// <summary>
    /// Tries the string as given first, then its reverse. The error is logged only when the reverse
    /// also fails, and the result is then None.
    /// </summary>
    private static TrickInput GetInputFromString(string inputString, bool isReverseCheck)
    {
        TrickInput result = TrickInput.None;

        try
        {
            result = (TrickInput)Enum.Parse(typeof(TrickInput), inputString);
        }
        catch (Exception e)
        {
            //Return the reverse if it failed normal processing
            if (isReverseCheck == false)
            {
                char[] charArray = inputString.ToCharArray();
                Array.Reverse(charArray);
                return GetInputFromString(new string(charArray), true);
            }

            GeneratedPlugin.DebugLogError("Unable to parse input string \"" + inputString + "\" into TrickInput: " + e.Message);
        }

        return result;
    }

    /// <summary>
    /// Only the one character id qualifies. The input must be one of the eight four-letter
    /// rotations or reversals, and an unlocked ABCDA trick must exist.
    /// </summary>
    public static bool CanPerformSpecial(TrickInput curInput)
    {
        if (GameManager.activeCharacter.id != 1413221124)
            return false;

        if (curInput != TrickInput.ABCD && curInput != TrickInput.BCDA && curInput != TrickInput.CDAB && curInput != TrickInput.DABC && 
            curInput != TrickInput.ADCB && curInput != TrickInput.BADC && curInput != TrickInput.CBAD && curInput != TrickInput.DCBA)
            return false;

        TrickEntry entry = GetTrickEntry(TrickInput.ABCDA);

        if (entry == null)
            return false;

        return true;
    }

    /// <summary>
    /// Sets the next special index to the one after this.
    /// </summary>
    public static int GetNextSpecialIndex(TrickInput curInput, int curIdx)
    {
        switch (curInput)
        {
            case TrickInput.ABCD:
                if (curIdx == 0)
                    return 3;

                return 0;
            case TrickInput.BCDA:
                if (curIdx == 1)
                    return 0;

                return 1;
            case TrickInput.CDAB:
                if (curIdx == 2)
                    return 1;

                return 2;
            case TrickInput.DABC:
                if (curIdx == 3)
                    return 2;

                return 3;
            case TrickInput.ADCB:
                if (curIdx == 0)
                    return 1;

                return 0;
            case TrickInput.BADC:
                if (curIdx == 1)
                    return 2;

                return 1;
            case TrickInput.CBAD:
                if (curIdx == 2)
                    return 3;

                return 2;
            case TrickInput.DCBA:
                if (curIdx == 3)
                    return 0;

                return 3;
        }

        return -1;
    }

    /// <summary>
    /// Returns the first unlocked trick for the active equipment that matches the input. Returns
    /// null for None, for missing data, or when no matching trick is owned.
    /// </summary>
    public static TrickEntry GetTrickEntry(TrickInput input)
    {
        if (input == TrickInput.None)
            return null;

        //Get the dictionary of tricks to use
        Type classType = typeof(TrickSnowboardEntry);
        if (GameManager.activeCharacter.type == EquipmentType.Skis)
            classType = typeof(TrickSkiEntry);

        //Check to make sure the dictionary is even valid
        if (JsonManager.ManagedEntriesDictionary == null || !JsonManager.ManagedEntriesDictionary.ContainsKey(classType))
            return null;

        var dict = JsonManager.ManagedEntriesDictionary[classType];

        foreach (var trickEntry in dict)
        {
            TrickEntry entry = trickEntry.Value as TrickEntry;

            if (entry == null)
                continue;

            if (entry.input != input)
                continue;

            //Assume we own the trick
            bool hasUnlocked = true;

            bool needsUnlocking = true;
            // In builds other than final, the debug flag treats every trick as unlocked.
            if (GeneratedBuildData.instance.type != BuildMode.final && GameManager.instance.DEBUG_enableAllTricks == true)
                needsUnlocking = false;

            //Check to see if we own the trick
            if (needsUnlocking == true && entry.requiredItem.id > 0)
                hasUnlocked = InventoryManager.instance.GetItemCount((int)entry.requiredItem) > 0;

            if (hasUnlocked == true)
                return entry;
        }

        return null;
    }
    #endregion
}
