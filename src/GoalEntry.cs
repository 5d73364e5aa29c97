using System;
using UnityEngine;

/// <summary>
/// Base class for level goals. The static handlers walk the active level's goalEntries alongside
/// goalsCompleted by index, so the two lists must be the same length.
/// </summary>
[Serializable]
public class GoalEntry : ManagedEntry
{
    #region Variables
    /// <summary>
    /// The localized heading to display for this goal entry.
    /// </summary>
    [RequireType(typeof(LocalizedStringEntry))]
    [DefaultNameField]
    public ManagedEntryRef headingEntry;

    /// <summary>
    /// Has this goal just been completed?
    /// </summary>
    internal bool isNewlyCompleted;
    #endregion

    #region Class Functions
    public GoalEntry()
    {
    }

    /// <summary>
    /// Copies only the heading. Subclass copy constructors copy their own targets, and progress
    /// counters start at zero.
    /// </summary>
    public GoalEntry(GoalEntry prevEntry)
    {
        headingEntry = prevEntry.headingEntry;
    }

    /// <summary>
    /// Resets the values for this goal entry.
    /// </summary>
    public virtual void Reset()
    {
        isNewlyCompleted = false;
    }

    public virtual string GetProgressString()
    {
        return String.Empty;
    }
    #endregion

    #region Static Functions
    /// <summary>
    /// Called when getting a combo.
    /// </summary>
    /// <param name="combos">The amount of combos gotten.</param>
    /// <param name="inARow">Was this combo obtained as an inARow combo? Or was it obtained as combo chain.</param>
    public static void GotCombo(int combos, bool inARow)
    {
        for (int i = 0; i < GameManager.activeLevel.goalEntries.Count; i++)
        {
            GoalEntry entry = GameManager.activeLevel.goalEntries[i];
            bool result = GameManager.activeLevel.goalsCompleted[i];

            //Make sure the entry hasnt already been completed
            if (result == true || entry.isNewlyCompleted == true)
                continue;

            if (entry == null)
                continue;

            //Check the goal type so that we are not modifying the base class
            if (entry is GoalGetXCombos)
            {
                GoalGetXCombos goal = entry as GoalGetXCombos;

                if (goal.inARow == true && inARow == true)
                {
                    goal.combosGotten = combos;

                    if (goal.combosGotten >= goal.combosToGet)
                        GoalComplete(entry);
                }
                else if (goal.inARow == false && inARow == false)
                {
                    goal.combosGotten += combos;

                    if (goal.combosGotten >= goal.combosToGet)
                        GoalComplete(entry);
                    else if (goal == GameManager.activeLevel.nextGoal)
                        GUIHudScreen.instance.UpdateNextGoal();
                }
            }
        }
    }

    /// <summary>
    /// A goal limited to Any adds every trick's points. A limited goal keeps only the latest
    /// matching score, so it has to be reached in a single trick.
    /// </summary>
    public static void GotPoints(int points, GoalTrickLimitation limitation)
    {
        for (int i = 0; i < GameManager.activeLevel.goalEntries.Count; i++)
        {
            GoalEntry entry = GameManager.activeLevel.goalEntries[i];
            bool result = GameManager.activeLevel.goalsCompleted[i];

            if (entry == null)
                continue;

            //Make sure the entry hasnt already been completed
            if (result == true || entry.isNewlyCompleted == true)
                continue;

            //Check the goal type so that we are not modifying the base class
            if (entry is GoalGetXPoints)
            {
                GoalGetXPoints goal = entry as GoalGetXPoints;

                if (goal.limitation == limitation || goal.limitation == GoalTrickLimitation.NoLimitation)
                {
                    if (goal.limitation == GoalTrickLimitation.NoLimitation)
                        goal.pointsGotten += points;
                    else
                        goal.pointsGotten = points;

                    if (goal.pointsGotten >= goal.pointsToGet)
                        GoalComplete(entry);
                    else if (goal == GameManager.activeLevel.nextGoal)
                        GUIHudScreen.instance.UpdateNextGoal();
                }
            }
        }
    }

    /// <summary>
    /// Every nailed trick counts toward each open nail-the-tricks goal.
    /// </summary>
    public static void TrickNailed()
    {
        for (int i = 0; i < GameManager.activeLevel.goalEntries.Count; i++)
        {
            GoalEntry entry = GameManager.activeLevel.goalEntries[i];
            bool result = GameManager.activeLevel.goalsCompleted[i];
            
            //Make sure the entry hasnt already been completed
            if (result == true || entry.isNewlyCompleted == true)
                continue;

            if (entry == null)
                continue;

            //Check the goal type so that we are not modifying the base class
            if (entry is GoalNailTheTricks)
            {
                GoalNailTheTricks goal = entry as GoalNailTheTricks;

                goal.totalHit++;

                if (goal.totalHit >= goal.totalToHit)
                    GoalComplete(entry);
                else if (goal == GameManager.activeLevel.nextGoal)
                    GUIHudScreen.instance.UpdateNextGoal();
            }
        }
    }

    /// <summary>
    /// Only gates of the goal's own type count.
    /// </summary>
    public static void GateHit(GateType type)
    {
        for (int i = 0; i < GameManager.activeLevel.goalEntries.Count; i++)
        {
            GoalEntry entry = GameManager.activeLevel.goalEntries[i];
            bool result = GameManager.activeLevel.goalsCompleted[i];
            
            //Make sure the entry hasnt already been completed
            if (result == true || entry.isNewlyCompleted == true)
                continue;

            if (entry == null)
                continue;

            //Check the goal type so that we are not modifying the base class
            if (entry is GoalHitXGates)
            {
                GoalHitXGates goal = entry as GoalHitXGates;

                if (goal.gateType == type)
                {
                    goal.totalHit++;

                    if (goal.totalHit >= goal.totalToHit)
                        GoalComplete(entry);
                    else if (goal == GameManager.activeLevel.nextGoal)
                        GUIHudScreen.instance.UpdateNextGoal();
                }
            }
        }
    }

    /// <summary>
    /// Objects of the matching type count toward single-type goals. The jump-and-rail goal needs
    /// both of its targets reached.
    /// </summary>
    public static void ObjectHit(GoalTrickObjectType type)
    {
        for (int i = 0; i < GameManager.activeLevel.goalEntries.Count; i++)
        {
            GoalEntry entry = GameManager.activeLevel.goalEntries[i];
            bool result = GameManager.activeLevel.goalsCompleted[i];
            
            //Make sure the entry hasnt already been completed
            if (result == true || entry == null || entry.isNewlyCompleted == true)
                continue;

            if (entry == null)
                continue;

            //Check the goal type so that we are not modifying the base class
            if (entry is GoalHitXObjects)
            {
                GoalHitXObjects goal = entry as GoalHitXObjects;

                if (goal.type == type)
                {
                    goal.totalHit++;

                    if (goal.totalHit >= goal.totalToHit)
                        GoalComplete(entry);
                    else if (goal == GameManager.activeLevel.nextGoal)
                        GUIHudScreen.instance.UpdateNextGoal();
                }
            }
            else if (entry is GoalHitXYObjects)
            {
                GoalHitXYObjects goal = entry as GoalHitXYObjects;

                if (type == GoalTrickObjectType.Jumps)
                    goal.totalJumpsHit++;
                else if (type == GoalTrickObjectType.Rails)
                    goal.totalRailsHit++;

                if (goal.totalJumpsHit >= goal.totalJumpsToHit && goal.totalRailsHit >= goal.totalRailsToHit)
                    GoalComplete(entry);
                else if (goal == GameManager.activeLevel.nextGoal)
                    GUIHudScreen.instance.UpdateNextGoal();
            }
        }
    }

    /// <summary>
    /// Marks the passed goal as completed and runs completion logic.
    /// </summary>
    private static void GoalComplete(GoalEntry entry)
    {
        entry.isNewlyCompleted = true;
        GameManager.activeLevel.UpdateNextGoal();
        GUIHudScreen.instance.GoalComplete(Util.GetLocalizedString(entry.headingEntry));
        GUIHudScreen.instance.UpdateNextGoal();
    }
    #endregion
}
