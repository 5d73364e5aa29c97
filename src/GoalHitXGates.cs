using System;
using UnityEngine;

/// <summary>
/// Goal met after hitting totalToHit gates of gateType.
/// </summary>
[Serializable]
public class GoalHitXGates : GoalEntry
{
    #region Variables
    /// <summary>
    /// The amount of gates of that type to hit.
    /// </summary>
    public int totalToHit;
    
    /// <summary>
    /// The type of gate to observe.
    /// </summary>
    public GateType gateType;
    
    /// <summary>
    /// The total amount of gates of that type that have been hit.
    /// </summary>
    internal int totalHit;
    #endregion

    #region Class Functions
    public GoalHitXGates()
    {
    }

    /// <summary>
    /// prevEntry must be a GoalHitXGates, since the cast result is used without a check.
    /// </summary>
    public GoalHitXGates(GoalEntry prevEntry) : base(prevEntry)
    {
        GoalHitXGates goal = prevEntry as GoalHitXGates;
        this.totalToHit = goal.totalToHit;
        this.gateType = goal.gateType;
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
