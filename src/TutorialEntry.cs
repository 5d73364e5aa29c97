using System;
using UnityEngine;

/// <summary>
/// Tutorial data entry. It builds no list row: CreateIfValid returns null and Refresh does nothing.
/// </summary>
[Serializable]
public class TutorialEntry : ListEntryData
{
    #region Variables
    /// <summary>
    /// The localized text entry to display in the GUI.
    /// </summary>
    [DefaultNameField]
    [RequireType(typeof(LocalizedStringEntry))]
    public ManagedEntryRef textEntry;

    /// <summary>
    /// The game object prefab to instantiate into the scene.
    /// </summary>
    [RequireType(typeof(Transform))]
    public AssetManagerRef prefab;

    /// <summary>
    /// The stage of the demo this should be run on.
    /// </summary>
    public TutorialStage stage = TutorialStage.Invalid;
    #endregion

    #region Class Functions
    protected override Transform CreateIfValid()
    {
        return null;
    }

    public override void Refresh(Transform t)
    {
    }
    #endregion
}
