using System;
using UnityEngine;

/// <summary>
/// Goal met after hitting totalToHit objects of the given type.
/// </summary>
[Serializable]
public class GoalHitXObjects : GoalEntry
{
    #region Variables
    /// <summary>
    /// The amount of objects of that type to hit.
    /// </summary>
    public int totalToHit;

    /// <summary>
    /// The type of trick object.
    /// </summary>
    public GoalTrickObjectType type;

    /// <summary>
    /// The total amount of objects of that type that have been hit.
    /// </summary>
    internal int totalHit;
    #endregion

    #region Class Functions
    public GoalHitXObjects()
    {
    }

    /// <summary>
    /// prevEntry must be a GoalHitXObjects, since the cast result is used without a check.
    /// </summary>
    public GoalHitXObjects(GoalEntry prevEntry) : base(prevEntry)
    {
        GoalHitXObjects goal = prevEntry as GoalHitXObjects;
        this.totalToHit = goal.totalToHit;
        this.type = goal.type;
    }

    public override void Reset()
    {
        totalHit = 0;

        base.Reset();
    }

    /// <summary>
    /// The hit count is clamped to the target for display.
    /// </summary>
    public override string GetProgressString()
    {
        return Mathf.Clamp(totalHit, 0, totalToHit) + " / " + totalToHit;
    }
    #endregion
}
