using System;
using UnityEngine;

/// <summary>
/// Goal needing separate jump and rail targets. Both must be reached for it to complete.
/// </summary>
[Serializable]
public class GoalHitXYObjects : GoalEntry
{
    #region Variables
    /// <summary>
    /// The amount of trick objects to hit.
    /// </summary>
    public int totalJumpsToHit;

    /// <summary>
    /// The amount of trick objects to hit.
    /// </summary>
    public int totalRailsToHit;
    
    /// <summary>
    /// The total amount of rail objects that have been hit.
    /// </summary>
    internal int totalRailsHit;
    
    /// <summary>
    /// The total amount of jump objects that have been hit.
    /// </summary>
    internal int totalJumpsHit;
    #endregion

    #region Class Functions
    public GoalHitXYObjects()
    {
    }

    /// <summary>
    /// prevEntry must be a GoalHitXYObjects. Only the targets are copied, not the counts.
    /// </summary>
    public GoalHitXYObjects(GoalEntry prevEntry) : base(prevEntry)
    {
        GoalHitXYObjects goal = prevEntry as GoalHitXYObjects;
        this.totalJumpsToHit = goal.totalJumpsToHit;
        this.totalRailsToHit = goal.totalRailsToHit;
    }

    public override void Reset()
    {
        totalRailsHit = 0;
        totalJumpsHit = 0;

        base.Reset();
    }

    /// <summary>
    /// Each count is clamped on its own and shown under its localized label.
    /// </summary>
    public override string GetProgressString()
    {
        int clampedJumpsHit = Mathf.Clamp(totalJumpsHit, 0, totalJumpsToHit);
        int clampedRailsHit = Mathf.Clamp(totalRailsHit, 0, totalRailsToHit);

        return Util.GetLocalizedString(1657185525) + ": " + clampedJumpsHit + " / " + totalJumpsToHit + 
            "        " + Util.GetLocalizedString(2145031389) + ": " + clampedRailsHit + " / " + totalRailsToHit;
    }
    #endregion
}
