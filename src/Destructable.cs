/*
 * Turns a trigger volume into a one-shot pickup that either skater can hit. On the first valid
 * contact it checks the skater type against playersAllowed, spawns an effect on that skater's
 * pelvis, records analytics and a goal hit, adds 2500 points, shows the HUD text, plays a sound
 * and hides itself. Each hit object goes into a static list that Reset walks to reactivate and
 * rearm every hidden destructable before emptying the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Destructable : MonoBehaviour
{
    // Internal.
    internal bool isTriggered = false;

    // Public.
    public AudioClip audioClip;
    public DestructablePlayersAllowed playersAllowed;
    public Transform effectToSpawn = null;

    // Static.
    static private List<Destructable> activeDestructables = new List<Destructable>();

    public static void Reset()
    {
        for (int i = 0; i < activeDestructables.Count; i++)
        {
            // An entry whose object was destroyed after being hit compares equal to null and is
            // skipped.
            if (activeDestructables[i] != null)
            {
                activeDestructables[i].isTriggered = false;

                Util.SetActive(activeDestructables[i].gameObject, true);
            }
        }

        activeDestructables.Clear();
    }

    void OnTriggerEnter(Collider coll)
    {
        // Enter and exit both reuse the stay logic, so contact is handled in whichever callback
        // Unity delivers first.
        OnTriggerStay(coll);
    }

    void OnTriggerExit(Collider coll)
    {
        OnTriggerStay(coll);
    }

    void OnTriggerStay(Collider coll)
    {
        if (this.isTriggered)
        {
            return;
        }

        // Only colliders whose root is one of the skaters count; any other object returns without
        // changing state.
        if (coll.transform.root != GameManager.skater.transform && (GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform))
        {
            return;
        }

        Skater skater = GameManager.skater;

        // If we have a second skater in the game then we need to work out
        // which skater has triggered this destructable.
        if (GameManager.skaterP2 != null)
        {
            if (coll.transform.root == GameManager.skaterP2.transform)
            {
                skater = GameManager.skaterP2;
            }
        }

        // The skater type is checked before isTriggered is set, so a disallowed skater leaves the
        // object armed for the other player.
        if (this.playersAllowed == DestructablePlayersAllowed.SkiersOnly && !skater.isSkier)
        {
            return;
        }

        if (this.playersAllowed == DestructablePlayersAllowed.SnowboardersOnly && skater.isSkier)
        {
            return;
        }

        this.isTriggered = true;

        // Build the analytics String.
        string analytics = "Destructables." + playersAllowed;

        // Spawn effectToSpawn at this objects location.
        if (effectToSpawn != null)
        {
            // Spawned at the skater's pelvis and parented to it, so the effect follows the skater
            // rather than staying at this object.
            Transform t = Pool.Instantiate(effectToSpawn, skater.pelvis.transform.position, this.transform.rotation);
            t.forward = skater.transform.forward;
            t.parent = skater.pelvis;
        }

        // Record analytics.
        AnalyticsManager.SessionCounter(analytics);
        AnalyticsManager.LevelCounter(analytics);

        switch (this.playersAllowed)
        {
            case DestructablePlayersAllowed.AllPlayers:
                GoalEntry.ObjectHit(GoalTrickObjectType.Destructables);
                break;

            case DestructablePlayersAllowed.SkiersOnly:
                GoalEntry.ObjectHit(GoalTrickObjectType.SkierSecret);
                break;

            case DestructablePlayersAllowed.SnowboardersOnly:
                GoalEntry.ObjectHit(GoalTrickObjectType.SnowboarderSecret);
                break;
        }

        // Send 2500 Points.
        float amountToAdd = 2500.0f;
        GameManager.instance.AddScore(amountToAdd, GoalTrickLimitation.NoLimitation);

        // Push the message to the HUD.
        string message = "+" + (amountToAdd * GameManager.instance.Multiplier).ToString("N0") + " pts.";
        GUIHudScreen.instance.GateHit(GateType.Points, message);

        if (this.audioClip != null)
        {
            GameSounds.PlayClip(this.audioClip);
        }

        // Hidden rather than destroyed so that Reset can bring it back.
        Util.SetActive(this.gameObject, false);

        activeDestructables.Add(this);
    }
}
