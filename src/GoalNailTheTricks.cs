using System;
using UnityEngine;

/// <summary>
/// Goal met after totalToHit nailed tricks.
/// </summary>
[Serializable]
public class GoalNailTheTricks : GoalEntry
{
    #region Variables
    /// <summary>
    /// The amount of tricks to nail.
    /// </summary>
    public int totalToHit;

    /// <summary>
    /// The amount of tricks that have been hit.
    /// </summary>
    internal int totalHit = 0;
    #endregion

    #region Class Functions
    public GoalNailTheTricks()
    {
    }

    /// <summary>
    /// prevEntry must be of the same subclass, or goal is null when its fields are read.
    /// </summary>
    public GoalNailTheTricks(GoalEntry prevEntry) : base(prevEntry)
    {
        GoalNailTheTricks goal = prevEntry as GoalNailTheTricks;
        this.totalToHit = goal.totalToHit;
    }

    public override void Reset()
    {
        totalHit = 0;

        base.Reset();
    }

    /// <summary>
    /// Clamped so overshoot displays as, for example, "5 / 5" rather than "7 / 5".
    /// </summary>
    public override string GetProgressString()
    {
        return Mathf.Clamp(totalHit, 0, totalToHit) + " / " + totalToHit;
    }
    #endregion
}
