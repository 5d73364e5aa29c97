/*
 * Handles collectible gates that either skater triggers once. A gate hides objectToDisable and
 * applies the reward for its gateType: coins, a score multiplier, points or an instant combo. It
 * then plays its sound, spawns an effect on the triggering skater's pelvis, reports the hit to
 * goals and the HUD, and counts it in analytics. Hit gates go into a static list; Reset rearms
 * each one, reactivates its disabled object and then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gate : MonoBehaviour
{
    // Constants.
    private const int cashValue = 5;
    private const int pointsValue = 150;
    private const float multiplierValue = 0.5f;
    private const string cashAnalyticsString = "Gates.Cash";
    private const string pointsAnalyticsString = "Gates.Points";
    private const string multiplierAnalyticsString = "Gates.Multiplier";
    private const string quickComboAnalyticsString = "Gates.QuickCombo";

    // Internal.
    internal bool isTriggered = false;

    // Public.
    public GateType gateType;
    public GameObject objectToDisable;
    public Transform effectToSpawn = null;

    // Static.
    static private List<Gate> activeGates = new List<Gate>();

    public static void Reset()
    {
        for (int i = 0; i < activeGates.Count; i++)
        {
            if (activeGates[i] != null)
            {
                activeGates[i].isTriggered = false;

                // The gate itself stays active while triggered; only objectToDisable is hidden and
                // later restored.
                if (activeGates[i].objectToDisable != null)
                {
                    Util.SetActive(activeGates[i].objectToDisable, true);
                }
            }
        }

        activeGates.Clear();
    }

    void OnTriggerEnter(Collider coll)
    {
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

        if (coll.transform.root != GameManager.skater.transform)
        {
            if (GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform)
            {
                return;
            }
        }

        this.isTriggered = true;

        if (this.objectToDisable != null)
        {
            Util.SetActive(this.objectToDisable, false);
        }

        // This label is kept if gateType matches no case. hitText stays empty for quick-combo
        // gates too, so the HUD receives an empty string.
        string analytics = "Gates.Unknown";
        string hitText = string.Empty;

        switch (this.gateType)
        {
            case GateType.Cash:
                // The coin reward comes straight from the CashBonus upgrade value rounded to a
                // whole number, e.g. 7.6 becomes 8.
                int cash = Mathf.RoundToInt(Upgrades.GetUpgradeValue(UpgradeTypes.CashBonus));
                GameSounds.PlayClip(GameSounds.instance.gateCashHit);
                GameManager.instance.AddCoins(cash);
                GameManager.instance.cashGatesHit++;
                analytics = cashAnalyticsString;
                hitText = "+$" + cash;
                break;

            case GateType.Multiplier:
                float multi = Upgrades.GetUpgradeValue(UpgradeTypes.MultiplierBonus);
                GameSounds.PlayClip(GameSounds.instance.gateMultiplierHit);
                GameManager.instance.AddScoreMultiplier(multi);
                GameManager.instance.multiplierGatesHit++;
                analytics = multiplierAnalyticsString;
                // Shown with one decimal, e.g. 0.5 appears as +0.5x.
                hitText = "+" + multi.ToString("N1") + "x";
                break;

            case GateType.Points:
                // Base 150 times the ScoreBonus upgrade, e.g. a bonus of 2 gives 300; the HUD
                // shows that amount times the current multiplier.
                float amountToAdd = pointsValue * Upgrades.GetUpgradeValue(UpgradeTypes.ScoreBonus);
                GameManager.instance.AddScore(amountToAdd, GoalTrickLimitation.NoLimitation);
                hitText = "+" + (amountToAdd * GameManager.instance.Multiplier).ToString("N0") + " pts.";
                GameSounds.PlayClip(GameSounds.instance.gateScoreHit);
                GameManager.instance.pointGatesHit++;
                analytics = pointsAnalyticsString;
                break;

            case GateType.QuickCombo:
                // This case grants no coins, score or sound; it only drives the combo event calls.
                GameManager.instance.StartComboEvent();
                GameManager.instance.EndComboEvent();
                GameManager.instance.comboGatesHit++;
                analytics = quickComboAnalyticsString;
                break;
        }

        // The triggering skater is needed only for the effect; the rewards above go to the shared
        // GameManager.
        Skater skater = GameManager.skater;

        if (GameManager.skaterP2 != null)
        {
            if (coll.transform.root == GameManager.skaterP2.transform)
            {
                skater = GameManager.skaterP2;
            }
        }

        // Spawn effectToSpawn at this objects location.
        if (effectToSpawn != null)
        {
            Transform t = Pool.Instantiate(effectToSpawn, skater.pelvis.transform.position, this.transform.rotation);

            // The pooled result is checked here, so a spawn that returns null skips the facing and
            // parenting.
            if (t != null)
            {
                t.forward = skater.transform.forward;
                t.parent = skater.pelvis;
            }
        }

        GoalEntry.GateHit(this.gateType);

        GUIHudScreen.instance.GateHit(this.gateType, hitText);

        // Record analytics.
        AnalyticsManager.SessionCounter(analytics);
        AnalyticsManager.LevelCounter(analytics);

        activeGates.Add(this);
    }
}
