using System;
using UnityEngine;

/// <summary>
/// Holds the tutorial entries loaded from stored data.
/// </summary>
[Serializable]
public class TutorialData
{
    #region Variables
    /// <summary>
    /// The tutorial entries to be spawned.
    /// </summary>
    public TutorialEntry[] entries;
    #endregion
}
