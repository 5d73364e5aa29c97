using System;
using UnityEngine;

/// <summary>
/// Combo goal, either a streak in a row or a running total.
/// </summary>
[Serializable]
public class GoalGetXCombos : GoalEntry
{
    #region Variables
    /// <summary>
    /// The amount of combos to get.
    /// </summary>
    public int combosToGet;

    /// <summary>
    /// Do these combos need to be performed in a row, or is it a total?
    /// </summary>
    public bool inARow;

    /// <summary>
    /// The amount of combos gotten.
    /// </summary>
    internal int combosGotten;
    #endregion

    #region Class Functions
    public GoalGetXCombos()
    {
    }

    /// <summary>
    /// prevEntry must be a GoalGetXCombos, since the cast result is used without a check.
    /// </summary>
    public GoalGetXCombos(GoalEntry prevEntry) : base(prevEntry)
    {
        GoalGetXCombos goal = prevEntry as GoalGetXCombos;
        this.combosToGet = goal.combosToGet;
        this.inARow = goal.inARow;
    }

    public override void Reset()
    {
        combosGotten = 0;

        base.Reset();
    }

    /// <summary>
    /// Streak goals show no progress text. Only totals display a count.
    /// </summary>
    public override string GetProgressString()
    {
        if (inARow)
            return String.Empty;

        return Mathf.Clamp(combosGotten, 0, combosToGet) + " / " + combosToGet;
    }
    #endregion
}
