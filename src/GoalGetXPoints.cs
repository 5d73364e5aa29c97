using System;
using UnityEngine;

/// <summary>
/// Points goal. Whether points add up or are replaced depends on limitation, as handled in
/// GotPoints.
/// </summary>
[Serializable]
public class GoalGetXPoints : GoalEntry
{
    #region Variables
    /// <summary>
    /// The amount of points to get.
    /// </summary>
    public int pointsToGet;

    /// <summary>
    /// The limitation, if any, to impose on trick types.
    /// </summary>
    public GoalTrickLimitation limitation;

    /// <summary>
    /// The amount of points gotten.
    /// </summary>
    internal int pointsGotten;
    #endregion

    #region Class Functions
    public GoalGetXPoints()
    {
    }

    /// <summary>
    /// prevEntry must be a GoalGetXPoints, since the cast result is used without a check.
    /// </summary>
    public GoalGetXPoints(GoalEntry prevEntry) : base(prevEntry)
    {
        GoalGetXPoints goal = prevEntry as GoalGetXPoints;
        this.pointsToGet = goal.pointsToGet;
        this.limitation = goal.limitation;
    }

    public override void Reset()
    {
        pointsGotten = 0;

        base.Reset();
    }

    /// <summary>
    /// The points are clamped to the target for display.
    /// </summary>
    public override string GetProgressString()
    {
        return Mathf.Clamp(pointsGotten, 0, pointsToGet) + " / " + pointsToGet;
    }
    #endregion
}
