using System;
using UnityEngine;

/// <summary>
/// Holds the set of upgradable items.
/// </summary>
[Serializable]
public class UpgradableItemEntryData
{
    #region Variables
    /// <summary>
    /// The different upgradable items. Do not repeat across classes.
    /// </summary>
    public UpgradableItemEntry[] entries;
    #endregion
}
